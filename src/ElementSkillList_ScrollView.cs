/*
 * Rebuilds a scroll view listing an equipment's passive skills. CreateSkillList clears the view,
 * adds one container holding every skill whose class name contains "Passive", and then repositions
 * the items. The container is paired with the equipment's used slot list, or with its default list
 * when the used list is null or empty. When there are no passive skills, nothing is added.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ElementSkillList_ScrollView : MonoBehaviour
{
    [SerializeField]
    private EX2D_ScrollView_Helper scrollViewHelper;
    public EX2D_ScrollView_Helper helper { get { return scrollViewHelper; } }
    public EX2D_ScrollView scrollView { get { return scrollViewHelper.ScrollView; } }

    [SerializeField]
    private ElementSkillListItemContainer listItemContainerPrefab;

    // スクロールビューの初期化
    public void CreateSkillList( EquipmentModel equipment, Action<int, SkillModel> onSelectCallback ) {
        Clear();
        AddSkills( equipment, onSelectCallback );
        
        scrollViewHelper.RepositionItems( null );
    }

    private void AddSkills( EquipmentModel equipment, Action<int, SkillModel> onSelectCallback ) {
        var slot_list = equipment.usedList;
        if( slot_list == null || slot_list.Count == 0) {
            slot_list = equipment.defList;
        }

        var passive_skill_list = new List<SkillModel>( equipment.skills.FindAll( s => s.classname.Contains("Passive") ));
        if( passive_skill_list.Count > 0 ) {
            var container = (ElementSkillListItemContainer)Instantiate( listItemContainerPrefab );
            container.Initialize( slot_list, passive_skill_list, onSelectCallback );

            scrollViewHelper.AddItem( container.gameObject, false, true );
        }
    }

    public void Clear() {
        scrollViewHelper.Clear(true, true);
    }
}
