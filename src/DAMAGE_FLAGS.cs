/// <summary>
/// Flags that change how one hit of damage is taken and shown.
/// </summary>
[System.Flags]
public enum DAMAGE_FLAGS
{
    NONE = 0,
    CHANGE_INTO_DAMAGE_STATE = 1 << 0,
    SHOW_AS_CRITICAL = 1 << 1,
    SHOW_AS_SKILL_CRITICAL = 1 << 2,
    DONT_SHOW_DAMAGE = 1 << 3,
    DONT_DIE = 1 << 4,
    DISABLE_DONT_DIE = 1 << 5,
    DISABLE_REVENGE = 1 << 6,
    DISABLE_COUNTER = 1 << 7,
    NO_RANDOM = 1 << 8,
    RESURRECTION = 1 << 9,
    DEFENSE = 1 << 10,
    SKILL_BARRIER = 1 << 11,
}
