/*
 * Drives one selectable entry on a party confirmation screen. It shows the first or second
 * selection marker, can destroy its player model, toggles the synergy group, and fills three
 * synergy displays for weapon, head and body. Each display shows a rate only when the field's
 * material matches the given material id.
 */
using UnityEngine;

public class QuestPartyConfirmSelectButton : MonoBehaviour
{
    public UIPlayer playerModel;

    [SerializeField]
    private exSprite selectionNumberOne;
    [SerializeField]
    private exSprite selectionNumberTwo;

    [SerializeField]
    GameObject m_SynersyDataGroup;

    [SerializeField]
    private PrefabLocator _equipSynergy;
    /// <summary>
    /// Each access asks the locator for its instance rather than caching it.
    /// </summary>
    private EquipSynergyRate m_EquipSynergy
    {
        get { return _equipSynergy.GetInstance<EquipSynergyRate>(); }
    }
    
    [SerializeField]
    private PrefabLocator m_equipHeadSynergy;
    private EquipSynergyRate EquipHeadSynergy
    {
        get { return m_equipHeadSynergy.GetInstance<EquipSynergyRate>(); }
    }
    
    [SerializeField]
    private PrefabLocator m_equipBodySynergy;
    private EquipSynergyRate EquipBodySynergy
    {
        get { return m_equipBodySynergy.GetInstance<EquipSynergyRate>(); }
    }

	/// <summary>
	/// -1 by default; no method in this class writes it.
	/// </summary>
	public int charaId = -1;

    public enum STATUS
    {
        NONE = 0,
        ONE  = 1,
        TWO  = 2,
    }

    /// <summary>
    /// NONE hides both markers; ONE and TWO each show only their own marker.
    /// </summary>
    public void SetSelected(STATUS status)
    {
        selectionNumberOne.gameObject.SetActive(status == STATUS.ONE);
        selectionNumberTwo.gameObject.SetActive(status == STATUS.TWO);
    }

    public void ClearUIPlayer()
    {
        if (playerModel != null)
        {
            Destroy(playerModel.gameObject);
        }
    }

    public void SetActivemSynersyGroup(bool active)
    {
        m_SynersyDataGroup.SetActive(active);
    }

    public void SetWeaponSynergy(FieldSynergy fieldSynergy, int materialId, WeaponParameter.TYPE weaponType)
    {
        // The display is hidden when there is no field synergy, and its type is reset to unknown.
        m_EquipSynergy.gameObject.SetActive(fieldSynergy != null);

        if (fieldSynergy == null)
        {
            m_EquipSynergy.SetType(WeaponParameter.TYPE.NONE, EQUIPMENT_TYPE.UNKNOWN);
            return;
        }

        m_EquipSynergy.SetType(weaponType, EQUIPMENT_TYPE.WEAPON);
        // When the field material matches materialId the rate is floored, e.g. 12.7 shows as 12;
        // otherwise it is 0.
        m_EquipSynergy.SetSynergyRate(materialId, fieldSynergy.material != materialId ? 0 : Mathf.FloorToInt(fieldSynergy.rate));
    }

    public void SetHeadSynergy(FieldSynergy fieldSynergy, int materialId, HeadParameter parameter)
    {
        EquipHeadSynergy.gameObject.SetActive(fieldSynergy != null);
    
        // With a field synergy but no parameter, the display stays visible but is reset to the
        // unknown type.
        if (fieldSynergy == null || parameter == null)
        {
            EquipHeadSynergy.SetType(WeaponParameter.TYPE.NONE, EQUIPMENT_TYPE.UNKNOWN);
            return;
        }
        
        // Head and body displays use no weapon type, only the equipment slot.
        EquipHeadSynergy.SetType(WeaponParameter.TYPE.NONE, EQUIPMENT_TYPE.HEAD);
        EquipHeadSynergy.SetSynergyRate(materialId, fieldSynergy.material != materialId ? 0 : Mathf.FloorToInt(fieldSynergy.rate));
        
    }
    public void SetBodySynergy(FieldSynergy fieldSynergy, int materialId, BodyParameter parameter)
    {
        EquipBodySynergy.gameObject.SetActive(fieldSynergy != null);
    
        if (fieldSynergy == null || parameter == null)
        {
            EquipBodySynergy.SetType(WeaponParameter.TYPE.NONE, EQUIPMENT_TYPE.UNKNOWN);
            return;
        }
    
        EquipBodySynergy.SetType(WeaponParameter.TYPE.NONE, EQUIPMENT_TYPE.BODY);
        EquipBodySynergy.SetSynergyRate(materialId, fieldSynergy.material != materialId ? 0 : Mathf.FloorToInt(fieldSynergy.rate));
    }
}
