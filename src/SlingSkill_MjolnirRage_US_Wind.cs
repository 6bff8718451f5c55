/// <summary>
/// Wind variant with the same behaviour, using wind-named charge sword and landing sword effect
/// paths.
/// </summary>
public class SlingSkill_MjolnirRage_US_Wind : SlingSkill_MjolnirRage_US
{
    protected override string           CHARGE_SWORD_PATH       { get { return "Effects/Skil/MjolnirRage_Wind"; } }
    protected override string           SWORD_PATH              { get { return "Effects/Skil/MjolnirRage_Skill_makeone_Wind"; } }
}
