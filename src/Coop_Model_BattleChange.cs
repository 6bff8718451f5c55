/*
 * Carries a change of battle order to the coop manager. The full constructor stamps BATTLE_CHANGE,
 * addresses the COOP_MANAGER_ID object, and stores the active player and the JUDGE value as an
 * int. Statuses holds entries of id, speed, priority and immobility.
 */
using System;
using System.Collections.Generic;

//戦闘順変更の情報を送る
public class Coop_Model_BattleChange : Coop_Model_SyncPoint
{
    public int activePlayerId {
		get { return this.apid; }
		set { this.apid = value; }
	}
	public int apid;

	public int judge {
		get { return this.jd; }
		set { this.jd = value; }
	}
	public int jd;

	public List<Coop_Model_BattleChange.Status> Statuses {
		get { return this.sl; }
		set { this.sl = value; }
	}
	public List<Coop_Model_BattleChange.Status> sl = new List<Coop_Model_BattleChange.Status>();

	[Serializable]
	public class Status {
		public int Id {
			get { return i; }
			set { i = value; }
		}
		public int i;

		public int Speed {
			get { return sp; }
			set { sp = value; }
		}
		public int sp;

		public int Priority {
			get { return pr; }
			set { pr = value; }
		}
		public int pr;

		public bool Immobile {
			get { return im; }
			set { im = value; }
		}
		public bool im;
	}

	/// <summary>
	/// Sets no packet type or destination, so c stays 0 and id stays at the base default of -1
	/// unless assigned.
	/// </summary>
	public Coop_Model_BattleChange()
	{
	}

	public Coop_Model_BattleChange(int _activePlayerId, JUDGE judge)
	{
		packet_type = PACKET_TYPE.BATTLE_CHANGE;
		id = (int)Coop_Model_Base.DEST_OBJECT_ID.COOP_MANAGER_ID;

		this.activePlayerId = _activePlayerId;
		this.judge = (int)judge;
	}
}
