/// <summary>
/// MALE and FEMALE equal the GENDER values, so they compare with EquipmentModel.gender.
/// </summary>
public enum GENDER_FILTER_TYPE
{
    ALL = 0,
    MALE = 1,
    FEMALE = 2,
}
