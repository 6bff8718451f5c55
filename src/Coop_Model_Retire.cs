//バトルの終了の情報を送る
public class Coop_Model_Retire : Coop_Model_Base
{
	public Coop_Model_Retire()
	{
		c = 10;
		id = (int)Coop_Model_Base.DEST_OBJECT_ID.COOP_MANAGER_ID;
		
		// Requires BattleManager.I to exist when this packet is built.
		turn_no = BattleManager.I.TurnNo;
	}

}
