//奥義突入情報を送る
public class Coop_Model_UltimateSkillStart : Coop_Model_Base
{
	public Coop_Model_UltimateSkillStart()
	{
	}

	public Coop_Model_UltimateSkillStart(CoopManager manager)
	{
		// Only the type code is set; destination and turn stay -1.
		c = (int)PACKET_TYPE.ULTIMATE_SKILL_START;
	}
}
