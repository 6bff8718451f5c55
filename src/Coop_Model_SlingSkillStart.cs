/// <summary>
/// Packet kind SLING_SKILL_START; it carries only the shared header.
/// </summary>
public class Coop_Model_SlingSkillStart : Coop_Model_Base
{
    public Coop_Model_SlingSkillStart()
    {
        packet_type = PACKET_TYPE.SLING_SKILL_START;
    }
}
