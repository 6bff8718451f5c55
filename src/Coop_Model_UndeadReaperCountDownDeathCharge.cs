/// <summary>
/// Packet kind of the reaper's countdown-of-death cool-down; it carries only the shared header.
/// </summary>
public class Coop_Model_UndeadReaperCountDownDeathCharge : Coop_Model_Base
{
    public Coop_Model_UndeadReaperCountDownDeathCharge()
    {
        packet_type = PACKET_TYPE.UNDEAD_SKELETON_REAPER_COUNT_DOWN_DEATH_CHARGE;
    }
}
