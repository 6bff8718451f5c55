/*
 * Fills a dungeon map row with the name of dungeons[index] from a normal, special or multi quest,
 * and hides the new and clear markers. The special and multi overloads also clear the campaign
 * text; the normal one leaves it as it is.
 */
using UnityEngine;

public class ListItemDungeonMap : MonoBehaviour
{
	public TextMesh TextCampaing;

	public TextMesh TextDungeonName;

	public GameObject NewObject;

	public GameObject ClearObject;

	public void SetData(UserNormalQuestModel normal, int index)
	{
		this.ClearObject.SetActive(false);
		this.NewObject.SetActive(false);
		this.TextDungeonName.text = normal.dungeons[index].name;
	}

	public void SetData(UserSpecialQuestModel special, int index)
	{
		this.ClearObject.SetActive(false);
		this.NewObject.SetActive(false);
		this.TextDungeonName.text = special.dungeons[index].name;
		this.SetCampaignText(null);
	}

	public void SetData(UserMultiQuestModel multi, int index)
	{
		this.ClearObject.SetActive(false);
		this.NewObject.SetActive(false);
		this.TextDungeonName.text = multi.dungeons[index].name;
		this.SetCampaignText(null);
	}

	/// <summary>
	/// Null or empty input clears the campaign text.
	/// </summary>
	public void SetCampaignText(string campaign)
	{
		if (!string.IsNullOrEmpty(campaign))
		{
			this.TextCampaing.text = campaign;
		}
		else
		{
			this.TextCampaing.text = string.Empty;
		}
	}
}
