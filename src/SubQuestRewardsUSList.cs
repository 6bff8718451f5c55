/*
 * Builds a list of reward entries, one per sub-quest, spaced m_Margin apart along one axis under
 * an anchor. SetData replaces the previous entries and creates new ones from each sub-quest's
 * first reward. It then may shift the anchor to center them. StartScroll starts text scrolling on
 * the built entries one frame later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SubQuestRewardsUSList : MonoBehaviour 
{
	private enum ListDir
	{
		VERTICAL,
		HORIZON,
	}
	
	[SerializeField]
	private ListDir			m_Dir;
	
	[SerializeField]
	private float			m_Margin;
	
	[SerializeField]
	private Transform		m_Anchor;
	
	[SerializeField]
	private bool			m_IsEnableText = true;
	
	[SerializeField]
	private ListItemSubQuestReward	m_SubInfoPrefab;
	
	[SerializeField]
	private bool			m_Centering = true;
	
	[SerializeField]
	private float			m_IconScale = 1f;

	private List<ListItemSubQuestReward> m_ItemList;

	private void ClearList()
	{
		if (m_ItemList == null) return;
		m_ItemList.ForEach(delegate(ListItemSubQuestReward item) {
			UnityEngine.Object.Destroy(item.gameObject);
		});
		m_ItemList.Clear();
	}

	private void NewList()
	{
		if (m_ItemList != null) return;
		m_ItemList = new List<ListItemSubQuestReward>();
	}

	/// <summary>
	/// Centering offset, half the span from the first entry to the last, negated: 4 entries at
	/// margin 80 give -120.
	/// </summary>
	private float MarginSize
	{
		get {
			return (m_ItemList.Count - 1) * m_Margin * -0.5f;
		}
	}
		
	private void SetPos()
	{
		if (m_Anchor == null) return;
		if (!m_Centering) return;
		
		Vector3 pos = m_Anchor.localPosition;
		bool is_vertical = m_Dir == ListDir.VERTICAL;
		// Horizontal lists move the anchor on x and vertical lists on y; the other axis keeps its
		// value.
		pos.x = !is_vertical ? MarginSize : pos.x;
		pos.y = !is_vertical ? pos.y : MarginSize;
		m_Anchor.localPosition = pos;		
	}

	private ListItemSubQuestReward GenerateItem()
	{
		GameObject item       = Instantiate(m_SubInfoPrefab.gameObject) as GameObject;
		if (item == null)
		{
			return null;
		}		
		return item.GetComponent<ListItemSubQuestReward>();
	}

	public bool IsEnable
	{
		get
		{
			return m_ItemList != null && m_ItemList.Count > 0;
		}
	}

	/// <summary>
	/// Read before each Add, so it gives the next entry's position: 0 for the first entry, m_Margin
	/// for the second.
	/// </summary>
	public float InitMargin
	{
		get 
		{
			return m_ItemList.Count * m_Margin;
		}
	}

	private void CreateItem(PresentModel model, bool bIsComplete)
	{
		ListItemSubQuestReward item = GenerateItem();
		if (item == null)
		{
			return ;
		}
		item.transform.parent = ((m_Anchor != null) ? m_Anchor : transform);
		item.transform.ClearLocal();
		bool is_vertical = m_Dir == ListDir.VERTICAL;
		float x = !is_vertical ? InitMargin : 0f;
		float y = !is_vertical ? 0f : InitMargin;
		item.transform.localPosition = new Vector3(x, y, -1f);
		item.gameObject.SetLayer(gameObject.layer, false);
		item.SetData(model, bIsComplete);		
		m_ItemList.Add(item);
	}
	
	private void CreateItems(List<SubQuestModel> sub)
    {
		foreach (var subQuest in sub)
		{
			// The break keeps only the first reward, and a sub-quest with no rewards creates no
			// entry.
			foreach (var reward in subQuest.rewards)
			{
			    CreateItem(new PresentModel() 
				{
					type = reward.type,
					attributes = reward.attributes
				}, subQuest.IsComplete);
				break;
			}
		}
	}
	
	private IEnumerator InitScroll()
	{
		// Waits one frame after starting before telling each entry to scroll.
		yield return null;
		foreach (var item in m_ItemList)
		{
			item.StartTextScrol();
		}
	}
	
	public void StartScroll()
	{
		StartCoroutine(InitScroll());
	}

	public void SetData(List<SubQuestModel> sub)
	{
		// Null or empty input leaves the current entries in place.
		if (sub == null || sub.Count == 0)
		{
			return ;
		}
		this.ClearList();
		this.NewList();
		this.CreateItems(sub);
		this.SetPos();
	}
}
