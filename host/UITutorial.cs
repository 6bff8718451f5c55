// The start: the menus' tutorial (Data/UITut/UITutorialParamList), which the project holds as a
// blank asset, in its plainest working form: one step for each of the nine lessons the tutorial
// manager picks by slot (quest, equip, compo, gacha, multi, equip2, element list, evolve, equip),
// on the menu and at the button the code names for it, each step followed by an empty one, so a
// lesson ends when its button is pressed.
using System.Collections.Generic;
using UnityEngine;

public static class UITutorial
{
	public static void Build()
	{
		var list = Resources.Load("Data/UITut/UITutorialParamList") as UITutorialParamList;
		if (list == null || list.m_ParamList.Count > 0) return;
		// The menu, the button and the talk of each lesson, in the order of the manager's slots.
		string[][] lessons = {
			new[] { "Menu_Home", "QuestButton", "TUT_HOME_030" },
			new[] { "Menu_Home", "SoubiButton", "TUT_EQUIP_000" },
			new[] { "Menu_Kyoka", "BaseListItemEquipment", "TUT_COMPO_000" },
			new[] { "Menu_Home", "GachaButton", "TUT_GACHA_000" },
			new[] { "Menu_Home", "CoopButton", "TUT_MULTI_000" },
			new[] { "Menu_EquipmentChangeList", "ListItemEquipment", "TUT_EQUIP_100" },
			new[] { "Menu_ElementList", "", "TUT_ELEMENT_LIST_000" },
			new[] { "Menu_ElementKyoka", "", "TUT_ELEMENT_EVOLVE_000" },
			new[] { "Menu_ElementEquip", "", "TUT_ELEMENT_EQUIP_000" },
		};
		foreach (string[] lesson in lessons)
		{
			var step = ScriptableObject.CreateInstance<UITutorialParam>();
			step.name = lesson[0] + "_" + lesson[1];
			step.targetMenuName = lesson[0];
			step.targetButtonName = lesson[1];
			step.talkMessageKeyList.Add(lesson[2]);
			// The talk stays while the arrow points at the button; a lesson with no button ends with its talk.
			step.isArrow = step.isTalkedClose = true;
			list.m_ParamStepList.Add(list.m_ParamList.Count);
			list.m_ParamList.Add(step);
			list.m_ParamList.Add(null);
		}
	}
}
