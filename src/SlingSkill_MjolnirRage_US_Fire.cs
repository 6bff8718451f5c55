/// <summary>
/// Fire variant with the same behaviour, using fire-named charge sword and landing sword effect
/// paths.
/// </summary>
public class SlingSkill_MjolnirRage_US_Fire : SlingSkill_MjolnirRage_US
{
    protected override string CHARGE_SWORD_PATH                 { get { return "Effects/Skil/MjolnirRage_Fire"; } }
    protected override string SWORD_PATH                        { get { return "Effects/Skil/MjolnirRage_Skill_makeone_Fire"; } }
}
