/// <summary>
/// Packet kind LINEAR_SLING_SKILL_SHOOT; it carries only the shared header.
/// </summary>
public class Coop_Model_LinearSlingSkillShoot : Coop_Model_Base
{
    public Coop_Model_LinearSlingSkillShoot()
    {
        packet_type = PACKET_TYPE.LINEAR_SLING_SKILL_SHOOT;
    }
}
