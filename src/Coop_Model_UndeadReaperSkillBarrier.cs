/// <summary>
/// Packet kind of the reaper's astral shield; it carries only the shared header.
/// </summary>
public class Coop_Model_UndeadReaperSkillBarrier : Coop_Model_Base
{
    public Coop_Model_UndeadReaperSkillBarrier()
    {
        packet_type = PACKET_TYPE.UNDEAD_SKELETON_REAPER_SKILL_BARRIER;
    }
}
