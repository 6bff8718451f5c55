/// <summary>
/// 素材アイコン. Material ids start at 1 (MATERIAL_TYPE), the images at 0.
/// </summary>
public class IconMaterial : ToggleImage
{
	public void SetMaterialIcon(int materialId)
	{
		SetIndex(materialId - 1);
	}
}
