/// <summary>
/// Init packet for the coop manager, with no fields beyond the base.
/// </summary>
public class Coop_Model_Init : Coop_Model_Base
{
	public Coop_Model_Init()
	{
		c = (int)PACKET_TYPE.INIT;
		id = (int)Coop_Model_Base.DEST_OBJECT_ID.COOP_MANAGER_ID;
	}
}
