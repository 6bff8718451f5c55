// The start: the menus' tutorial (Data/UITut/UITutorialParamList), which the project holds as a
// blank asset, in its plainest working form: one step for each of the nine lessons the tutorial
// manager picks by slot (quest, equip, compo, gacha, multi, equip2, element list, evolve, equip),
// on the menu and at the button the code names for it, each lesson followed by an empty step, so a
// lesson ends when its button is pressed. The gacha's lesson goes on from Home's gacha button to the
// gacha's draw button, whose draw is the lesson's (the gacha's menu moves the lesson on as it opens).
using System.Collections.Generic;
using UnityEngine;

public static class UITutorial
{
	public static void Build()
	{
		var list = Resources.Load("Data/UITut/UITutorialParamList") as UITutorialParamList;
		if (list == null || list.m_ParamList.Count > 0) return;
		// The menu, the button and the talk of each lesson's steps, in the order of the manager's slots.
		string[][] lessons = {
			new[] { "Menu_Home", "QuestButton", "TUT_HOME_030" },
			new[] { "Menu_Home", "SoubiButton", "TUT_EQUIP_000" },
			new[] { "Menu_Kyoka", "BaseListItemEquipment", "TUT_COMPO_000" },
			new[] { "Menu_Home", "GachaButton", "TUT_GACHA_000", "Menu_Gacha", "ButtonCosmoGacha", "TUT_GACHA_010" },
			new[] { "Menu_Home", "CoopButton", "TUT_MULTI_000" },
			new[] { "Menu_EquipmentChangeList", "ListItemEquipment", "TUT_EQUIP_100" },
			new[] { "Menu_ElementList", "", "TUT_ELEMENT_LIST_000" },
			new[] { "Menu_ElementKyoka", "", "TUT_ELEMENT_EVOLVE_000" },
			new[] { "Menu_ElementEquip", "", "TUT_ELEMENT_EQUIP_000" },
		};
		foreach (string[] lesson in lessons)
		{
			list.m_ParamStepList.Add(list.m_ParamList.Count);
			for (int at = 0; at < lesson.Length; at += 3)
			{
				var step = ScriptableObject.CreateInstance<UITutorialParam>();
				step.name = lesson[at] + "_" + lesson[at + 1];
				step.targetMenuName = lesson[at];
				step.targetButtonName = lesson[at + 1];
				step.talkMessageKeyList.Add(lesson[at + 2]);
				// The talk stays while the arrow points at the button; a lesson with no button ends with its talk.
				step.isArrow = step.isTalkedClose = true;
				list.m_ParamList.Add(step);
			}
			list.m_ParamList.Add(null);
		}
	}
}
