// コンティニューするかどうかの情報を送る
public class Coop_Model_Continue : Coop_Model_SyncPoint
{
    public bool isContinued {
		get { return this.ic; }
		set { this.ic = value; }
	}
	public bool ic;

	public Coop_Model_Continue()
	{
		c = (int)PACKET_TYPE.CONTINUE;
		id = (int)Coop_Model_Base.DEST_OBJECT_ID.COOP_MANAGER_ID;

		// Reads the current turn from BattleManager.I, so the battle manager must exist when this
		// packet is constructed.
		turn_no = BattleManager.I.TurnNo;
	}
}
