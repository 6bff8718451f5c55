/// <summary>
/// Languages from JA at 0 to CH at 3, with MAX_NUM at 4.
/// </summary>
public enum Language
{
    JA = 0,
    EN,
    KR,
    CH,
	MAX_NUM,
}
