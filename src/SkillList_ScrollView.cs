/*
 * Rebuilds a scroll list of one character's skills, grouped by equipment slot. It clears the
 * previous contents, adds one container for each equipped slot in weapon, head, body order, and
 * then repositions the items. A slot with nothing equipped is skipped, while an equipped item with
 * no skills still gets a NONE row.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillList_ScrollView : MonoBehaviour
{
    [SerializeField]
    EX2D_ScrollView_Helper scrollViewHelper;
    [SerializeField]
    SkillListItemContainer listItemContainerPrefab;

	public EX2D_ScrollView_Helper helper{ get{ return scrollViewHelper; } }
	public EX2D_ScrollView scrollView { get { return scrollViewHelper.ScrollView; } }
	public void CreateSkillList( CharaModel chara, System.Action<SkillModel> onSelectCallback )
    {
        // Clearing first means repeated calls replace the list instead of appending to it.
        Clear();

        if (chara.weapon != null)
        {
            AddSkills(EQUIPMENT_TYPE.WEAPON, chara.weapon.skills, onSelectCallback);
        }
        if (chara.head != null)
        {
            AddSkills(EQUIPMENT_TYPE.HEAD, chara.head.skills, onSelectCallback);
        }
        if (chara.body != null)
        {
            AddSkills(EQUIPMENT_TYPE.BODY, chara.body.skills, onSelectCallback);
        }

        scrollViewHelper.RepositionItems();
    }

    void AddSkills(EQUIPMENT_TYPE position, List<SkillModel> skills, System.Action<SkillModel> onSelectCallback)
    {
        var listItemContainer = GameObject.Instantiate(listItemContainerPrefab) as SkillListItemContainer;
        listItemContainer.Initialize(position, skills, onSelectCallback);

        // Repositioning is left to CreateSkillList, which does it once after all containers are
        // added.
        scrollViewHelper.AddItem(listItemContainer.gameObject, false, true);
    }

    public void Clear()
    {
        scrollViewHelper.Clear(true, true);
    }
}
