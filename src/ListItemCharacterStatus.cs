/*
 * Writes a character's stats, cost, name, leader marker and skill names into whichever text fields
 * are assigned.
 */
using System.Collections.Generic;
using UnityEngine;

public class ListItemCharacterStatus : MonoBehaviour
{
	public TextMesh TextCostValue;

	public TextMesh TextHPValue;

	public TextMesh TextAtkValue;

	public TextMesh TextDefValue;

	public TextMesh TextCharacterName;

	public GameObject LeaderIcon;

	public List<TextMesh> SkillList;

	public List<ToggleImage> SkillIconList;

	public void SetCharacterData(CharaModel character)
	{
		if (this.TextHPValue != null)
		{
			this.TextHPValue.text = character.hp.ToString();
		}
		if (this.TextAtkValue != null)
		{
			this.TextAtkValue.text = character.weapon.atk.ToString();
		}
		if (this.TextDefValue != null)
		{
			this.TextDefValue.text = (character.body.def + character.head.def).ToString();
		}
		if (this.TextCostValue != null)
		{
			// Written as "cost/maxCost", for example 25 and 40 give "25/40".
			this.TextCostValue.text = string.Concat(new object[]
			{
				character.cost,
				"/",
				character.maxCost
			});
		}
		if (this.TextCharacterName != null)
		{
			this.TextCharacterName.text = character.name;
		}
		if (this.LeaderIcon != null)
		{
			// The leader icon gets a short punch-scale pop each time it is shown.
			if (character.leader)
			{
				this.LeaderIcon.SetActive(true);
				iTween.PunchScale(this.LeaderIcon, Vector3.one * 1.1f, 0.2f);
			}
			else
			{
				this.LeaderIcon.SetActive(false);
			}
		}
		// Hides every skill label, then shows labels 0 to n-1 for the character's n skills, so
		// unused labels stay hidden.
		if (this.SkillList.Count > 0)
		{
			foreach (TextMesh current in this.SkillList)
			{
				current.gameObject.SetActive(false);
			}
			for (int i = 0; i < character.skills.Count; i++)
			{
				this.SkillList[i].gameObject.SetActive(true);
				this.SkillList[i].text = character.skills[i].name;
			}
		}
	}
}
