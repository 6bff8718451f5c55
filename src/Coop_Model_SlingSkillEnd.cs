/// <summary>
/// Packet kind SLING_SKILL_END; it carries only the shared header.
/// </summary>
public class Coop_Model_SlingSkillEnd : Coop_Model_Base
{
    public Coop_Model_SlingSkillEnd()
    {
        packet_type = PACKET_TYPE.SLING_SKILL_END;
    }
}
