/*
 * Base class for turn-based sync packets, adding a sync number and a float time.
 */
using UnityEngine;

//ターン制におけるキャラの統計点
public class Coop_Model_SyncPoint : Coop_Model_Base
{
	public int sync_no {
		get { return this.sn; }
		set { this.sn = value; }
	}
	public int sn;
	
	public float time {
		get { return this.tt; }
		set { this.tt = value; }
	}
	public float tt;
}
