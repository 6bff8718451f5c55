/*
 * Player-selection packet for the coop manager, with completion and partner-cancel flags and a
 * list of chosen character ids. The id list stays null until it is assigned.
 */
using System.Collections.Generic;

//ガチャを引いて人物決定の情報を送る
public class Coop_Model_Select : Coop_Model_Base
{
    public bool SelectComplete {
		get { return this.sc; }
		set { this.sc = value; }
	}
	public bool sc;

	public bool PartnerCancelled {
		get { return this.pc; }
		set { this.pc = value; }
	}
	public bool pc;

	public List<int> CharacterIds {
		get { return this.cids; }
		set { this.cids = value; }
	}
	public List<int> cids;

	public Coop_Model_Select()
	{
	}

	public Coop_Model_Select(CoopManager manager)
	{
		c = (int)PACKET_TYPE.PLAYER_SELECT;
		id = (int)Coop_Model_Base.DEST_OBJECT_ID.COOP_MANAGER_ID;
	}
}
