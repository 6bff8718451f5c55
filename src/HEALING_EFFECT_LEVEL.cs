/// <summary>
/// Strength of a healing effect.
/// </summary>
public enum HEALING_EFFECT_LEVEL
{
    ONE,
    TWO,
    THREE,
}
