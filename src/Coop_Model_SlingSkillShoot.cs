/// <summary>
/// Packet kind SLING_SKILL_SHOOT; it carries only the shared header.
/// </summary>
public class Coop_Model_SlingSkillShoot : Coop_Model_Base
{
    public Coop_Model_SlingSkillShoot()
    {
        packet_type = PACKET_TYPE.SLING_SKILL_SHOOT;
    }
}
