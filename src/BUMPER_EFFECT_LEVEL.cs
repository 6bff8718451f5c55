/// <summary>
/// Effect level of a bumper skill level (BumperSkillData); no value is named by the code.
/// </summary>
public enum BUMPER_EFFECT_LEVEL
{
}
