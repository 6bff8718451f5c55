//奥義終了の情報を送る
public class Coop_Model_UltimateSkillEnd : Coop_Model_Base
{
	public Coop_Model_UltimateSkillEnd()
	{
	}

	public Coop_Model_UltimateSkillEnd(CoopManager manager)
	{
		// Sets only the type code; dest_object_id and turn_no stay at the base default of -1.
		c = (int)PACKET_TYPE.ULTIMATE_SKILL_END;
	}
}
