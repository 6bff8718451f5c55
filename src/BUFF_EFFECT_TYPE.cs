/// <summary>
/// The effect shown on a character for a kind of buff or debuff.
/// </summary>
public enum BUFF_EFFECT_TYPE
{
    ATTACK_BUFF,
    ATTACK_DEBUFF,
    DEFENSE_BUFF,
    DEFENSE_DEBUFF,
    SPEED_BUFF,
    SPEED_DEBUFF,
}
