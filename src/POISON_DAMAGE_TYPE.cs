/// <summary>
/// Poison damage kinds: ABSOLUTE 0, PERCENT 1, DEADLY_POISON 2.
/// </summary>
public enum POISON_DAMAGE_TYPE
{
    ABSOLUTE,
    PERCENT,
	DEADLY_POISON,
}
