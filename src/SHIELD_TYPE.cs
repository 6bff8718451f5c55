/// <summary>
/// Shield type with one value, DAMAGE_COUNT at zero.
/// </summary>
public enum SHIELD_TYPE
{
    DAMAGE_COUNT,
}
