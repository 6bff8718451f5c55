/// <summary>
/// Material kinds from WOOD 1 to ORB 7, with NO_MATERIAL separately at 99.
/// </summary>
public enum MATERIAL_TYPE : int
{
    UNKNOWN   = 0,
    NO_MATERIAL   = 99,
	WOOD	= 1,
	BONE	= 2,
	IRON	= 3,
	STONE	= 4,
	DARK	= 5,
    INGOT = 6,
    ORB = 7,
}
