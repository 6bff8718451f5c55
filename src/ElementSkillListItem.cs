/*
 * Shows one skill as a list row, with a slot selector picturing a single element slot, and reports
 * presses back to its owner. Initialize collects the slot shape of each piece in the slot and
 * hands them, with that one slot, to the selector. It then wires the button to call
 * onSelectCallback with the skill and the slot index stored earlier through SetBeforeSlotIndex.
 */
using UnityEngine;
using System;

public class ElementSkillListItem : MonoBehaviour
{
    [SerializeField]
    private PrefabLocator equipmentElementSlotSelectorLocator = null;
    [SerializeField]
    private TextMesh skillNameLabel = null;
    [SerializeField]
    private EX2D_Button button = null;

    private EquipmentElementSlotSelector selector
    {
        get
        {
            return equipmentElementSlotSelectorLocator.GetInstance<EquipmentElementSlotSelector>();
        }
    }

    public int BeforeSlotIndex
    {
        get
        {
            return m_BeforeSlotIndex;
        }
    }
    /// <summary>
    /// Stays -1 until SetBeforeSlotIndex is called. The press handler reads it at press time, not
    /// at Initialize.
    /// </summary>
    private int m_BeforeSlotIndex = -1;

    // 変更前スキルのスロットの位置を設定
    public void SetBeforeSlotIndex( int index ) {
        m_BeforeSlotIndex = index;
    }

    public void Initialize( ElementSlotModel slot, SkillModel skill, System.Action<int, SkillModel> onSelectCallback )
    {
        skillNameLabel.text = skill.name;

        //
        // スロットを設定
        //
        var shape_list = new System.Collections.Generic.List<ElementSlotShapeModel> ();
        slot.pieces.ForEach( ( ElementPieceModel p ) => { 
            shape_list.Add( p.slotShape );
        });

        var element_slot_list = new System.Collections.Generic.List<ElementSlotModel> ();
        element_slot_list.Add (slot);
        selector.SetElements(shape_list, element_slot_list, null );

        button.SetOnPressedDelegate( ( EX2D_Button btn ) =>
        {
            // 通知
            onSelectCallback( BeforeSlotIndex, skill );
        });
    }
}
