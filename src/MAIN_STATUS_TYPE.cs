/// <summary>
/// Main status kinds ATK, DEF and HP, with UNKNOWN at zero.
/// </summary>
public enum MAIN_STATUS_TYPE
{
    UNKNOWN,
    ATK,
    DEF,
    HP,
}
