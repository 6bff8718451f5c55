/// <summary>
/// Which equipment a list shows. WEAPON, HEAD and BODY equal EquipmentModel.position (1 to 3).
/// </summary>
public enum EQUIPMENT_FILTER_TYPE
{
    ALL = 0,
    WEAPON = 1,
    HEAD = 2,
    BODY = 3,
    ACCESSORY = 4,
    EQUIPED,
    FAVORITE,
    CAN_EVOLVE,
    MAX,
}
