/// <summary>
/// Packet kind PLAYER_START_LINKSKILL; it carries only the shared header.
/// </summary>
public class Coop_Model_PlayerStartLinkLSkill : Coop_Model_Base
{
    public Coop_Model_PlayerStartLinkLSkill()
    {
        packet_type = PACKET_TYPE.PLAYER_START_LINKSKILL;
    }
}
