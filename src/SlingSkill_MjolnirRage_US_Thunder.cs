/// <summary>
/// Thunder variant with the same behaviour, using thunder-named charge sword and landing sword
/// effect paths.
/// </summary>
public class SlingSkill_MjolnirRage_US_Thunder : SlingSkill_MjolnirRage_US
{
    protected override string CHARGE_SWORD_PATH                 { get { return "Effects/Skil/MjolnirRage_Thunder"; } }
    protected override string SWORD_PATH                        { get { return "Effects/Skil/MjolnirRage_Skill_makeone_Thunder"; } }
}
