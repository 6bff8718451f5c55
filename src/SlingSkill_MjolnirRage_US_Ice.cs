/// <summary>
/// Ice variant with the same behaviour, using ice-named charge sword and landing sword effect
/// paths.
/// </summary>
public class SlingSkill_MjolnirRage_US_Ice : SlingSkill_MjolnirRage_US
{
    protected override string CHARGE_SWORD_PATH                 { get { return "Effects/Skil/MjolnirRage_Ice"; } }
    protected override string SWORD_PATH                        { get { return "Effects/Skil/MjolnirRage_Skill_makeone_Ice"; } }
}
