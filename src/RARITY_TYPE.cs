/// <summary>
/// Rarity steps of ten from C 10 to LE 60, with AS at 35.
/// </summary>
public enum RARITY_TYPE
{
	UNKNOWN   = 0,
	C         = 10,
	B         = 20,
	A         = 30,
	AS        = 35,
	S         = 40,
	SS        = 50,
    LE        = 60,
}
