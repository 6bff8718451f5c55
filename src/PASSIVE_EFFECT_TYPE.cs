/// <summary>
/// Passive effect kinds numbered from CRITICAL 0 to HP_BLOCK 4.
/// </summary>
public enum PASSIVE_EFFECT_TYPE
{
	CRITICAL = 0,
	DRAIN,
	SP_REGENE,
	HP_REGENE,
	HP_BLOCK,
};
