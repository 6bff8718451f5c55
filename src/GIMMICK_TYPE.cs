/// <summary>
/// Kind of a stage gimmick; numbered by the gimmick resource id. MAX_NUM means none.
/// </summary>
public enum GIMMICK_TYPE
{
    BARREL,
    BLOCK,
    BLUE_DRAGON_STONE,
    BOOSTER,
    BUBBLE,
    BUBBLE_BOMB,
    BUBBLE_POISON,
    DARK_LIGHT_DEMON_CORE,
    DARK_LIGHT_DEMON_POINTER,
    DRAGON_STONE,
    FIRE_GOLEMSTONE,
    FIRE_WOLF_SOUL,
    GOLEMTONE,
    SLIDER_SLOW,
    SMALLMUSHROOM,
    TORNADO,
    TREASUREBOX,
    WOLF_SOUL,
    MAX_NUM
}
