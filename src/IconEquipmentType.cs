/// <summary>
/// 装備種別アイコン. EQUIPMENT_TYPE starts its kinds at 1 (WEAPON), the images at 0.
/// </summary>
public class IconEquipmentType : ToggleImage
{
	public void SetEquipmentIconIndex(EQUIPMENT_TYPE type)
	{
		SetIndex((int)type - 1);
	}
}
