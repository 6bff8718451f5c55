/// <summary>
/// Kind of value a buff changes.
/// </summary>
public enum BUFF_TYPE
{
    ATTACK,
    COMBO_RATE,
    DEFENSE,
    FINAL_DAMAGE_MULTIPLYER,
    MAX_HP,
    MOVE,
    REDUCE_MOVE,
    RESERVE_RECOVERY_RATE,
    SKILL_GAUGE_UP,
    SLING_SKILL,
    SPEED
}
