/// <summary>
/// Aura effect of a skill level (SkillData); no value is named by the code.
/// </summary>
public enum AURA_EFFECT_TYPE
{
}
