/// <summary>
/// Where a hit on a gimmick comes from.
/// </summary>
public enum AttackInfoFlag
{
    NONE = 0,
    IS_SKILL = 1,
}
