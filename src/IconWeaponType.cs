/// <summary>
/// 武器種別アイコン. The images follow WeaponParameter.TYPE from BLADE (0); NONE hides them.
/// </summary>
public class IconWeaponType : ToggleImage
{
	public void SetWeaponIconIndex(WeaponParameter.TYPE type)
	{
		SetIndex((int)type);
	}
}
