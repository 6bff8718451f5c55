/// <summary>
/// Gender of equipment and characters, as EquipmentModel.gender holds it (1 male, 2 female).
/// ALL and ERROR mark equipment that is not tied to one gender.
/// </summary>
public enum GENDER
{
    ERROR = -1,
    ALL = 0,
    MALE = 1,
    FEMALE = 2,
    ETC = 3,
    UNKNOWN = 4,
    MAN = MALE,
    WOMAN = FEMALE,
}
