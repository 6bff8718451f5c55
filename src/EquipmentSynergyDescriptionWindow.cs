/*
 * Fills a description window with the three equipment type icons and shows one material type on
 * every material icon, using stone when the given type is UNKNOWN.
 */
using UnityEngine;

public class EquipmentSynergyDescriptionWindow : MonoBehaviour
{
    [SerializeField]
    private IconEquipmentType iconWeapon;

    [SerializeField]
    private IconEquipmentType iconHead;

    [SerializeField]
    private IconEquipmentType iconBody;

    [SerializeField]
    private IconMaterial[] iconMaterials; 

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(MATERIAL_TYPE materialType) {
        iconWeapon.SetEquipmentIconIndex(EQUIPMENT_TYPE.WEAPON);
        iconHead.SetEquipmentIconIndex(EQUIPMENT_TYPE.HEAD);
        iconBody.SetEquipmentIconIndex(EQUIPMENT_TYPE.BODY);

        // 必要な解体素材が何もない場合、
        // 超越素材を求めているので、
        // 「石」を設定しておく
        if (materialType == MATERIAL_TYPE.UNKNOWN) {
            materialType = MATERIAL_TYPE.STONE;
        }

        // Every icon gets the same type, passed as its integer enum value.
        foreach (IconMaterial material in iconMaterials) {
            material.SetMaterialIcon((int)materialType);
        }
    }
}
