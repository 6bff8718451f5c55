/// <summary>
/// Request kinds: GENERAL 0, IMAGE 1, ASSETBUNDLE 2.
/// </summary>
public enum RequestType
{
	GENERAL = 0,
	IMAGE,
	ASSETBUNDLE,
}
