/// <summary>
/// Two plain values used as a selector; no logic is attached here.
/// </summary>
public enum GACHA_TYPE
{
    MATE,
    GOLD,
}
