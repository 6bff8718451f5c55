/*
 * Status sync packet for the coop manager, stamped with SYNC_STATUS and the current turn. It holds
 * Status entries, each with an id, position, rotation, hp, combo and a free text field, plus two
 * coop point totals.
 */
using System;

using System.Collections.Generic;
using UnityEngine;

//自分のキャラのステータスを情報を送る
public class Coop_Model_Status : Coop_Model_SyncPoint
{
	[Serializable]
	public class Status 
	{
		public int id {
			get { return i; }
			set { i = value; }
		}
		public int i;
		
		public Vector3 position {
			get { return p; }
			set { p = value; }
		}
		public Vector3 p;
		
		public Quaternion rotation {
			get { return r; }
			set { r = value; }
		}
		public Quaternion r;

		public int hp {
			set { h = value; }
			get { return h; }
		}
		public int h;

		public int combo {
			set { c = value; }
			get { return c; }
		}
		public int c;

		public string other {
			set { o = value; }
			get { return o; }
		}
		public string o;

	}
	
	public Coop_Model_Status ()
	{
		packet_type = PACKET_TYPE.SYNC_STATUS;
		id = (int)Coop_Model_Base.DEST_OBJECT_ID.COOP_MANAGER_ID;
		
		// BattleManager.I must be set at construction, and this applies even to instances created
		// without arguments.
		turn_no = BattleManager.I.TurnNo;
	}

	public List<Coop_Model_Status.Status> status_list 
	{
		get { return this.sl; }
		set { this.sl = value;}
	}
	/// <summary>
	/// Starts as an empty list, so senders can add entries without allocating it first.
	/// </summary>
	public List<Coop_Model_Status.Status> sl = new List<Coop_Model_Status.Status>();

	//自分のコンボポイント
	public float host_coop_points 
	{
		get { return this.hcp; }
		set { this.hcp = value;}
	}
	public float hcp;
	
	//相手のコンボポイント
	public float guest_coop_points 
	{
		get { return this.gcp; }
		set { this.gcp = value;}
	}
	public float gcp;
}
