/// <summary>
/// Strength of a buff effect.
/// </summary>
public enum BUFF_EFFECT_LEVEL
{
    ONE,
    TWO,
}
