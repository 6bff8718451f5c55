using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Builds the list items of a scroll view from models: filters and sorts the models, cuts them
/// into pages, and makes one item from the prefab for each model on the current page. An item
/// that already shows a model (by the match function) is kept instead of being made again.
/// </summary>
public abstract class ScrollViewListItemCreatorBase<T> : MonoBehaviour
{
	[SerializeField]
	private EX2D_ScrollView_Helper m_Helper;

	public bool applyPage = true;

	private List<T> m_Models = new List<T>();
	private List<T> m_ViewModels = new List<T>();
	private List<GameObject> m_Items = new List<GameObject>();
	private Action<GameObject, T> m_Apply;
	private Func<GameObject, T, bool> m_Match;
	private GameObject m_Prefab;
	private int m_Limit = int.MaxValue;
	private int m_Page = 1;
	private bool m_Loaded;

	private EX2D_ScrollView_Helper helper
	{
		get
		{
			if (m_Helper == null)
				m_Helper = GetComponent<EX2D_ScrollView_Helper>();
			return m_Helper;
		}
	}

	private int maxPage
	{
		get { return (!applyPage || m_ViewModels.Count == 0) ? 1 : (m_ViewModels.Count + m_Limit - 1) / m_Limit; }
	}

	public void Init(List<T> models, Action<GameObject, T> apply, Func<GameObject, T, bool> match, GameObject prefab)
	{
		m_Models = new List<T>(models);
		m_ViewModels = new List<T>(models);
		m_Apply = apply;
		m_Match = match;
		m_Prefab = prefab;
		m_Page = 1;
	}

	public void SetlimitItemCountInOnePage(int limit)
	{
		m_Limit = Mathf.Max(1, limit);
	}

	public void Filter(Predicate<T> predicate)
	{
		m_ViewModels = m_Models.FindAll(predicate);
	}

	public void Sort(Comparison<T> comparison)
	{
		m_ViewModels.Sort(comparison);
		if (m_Loaded)
			Load();
	}

	/// <summary>
	/// Pages count from 1. arrows gets (current, max, min); text gets (current, total, whether
	/// paging is shown).
	/// </summary>
	public void Page(PageActionType type, Action<int, int, int> arrows, Action<int, int, bool> text)
	{
		switch (type) {
		case PageActionType.Up: m_Page--; break;
		case PageActionType.Down: m_Page++; break;
		case PageActionType.Min: m_Page = 1; break;
		case PageActionType.Max: m_Page = maxPage; break;
		}
		m_Page = Mathf.Clamp(m_Page, 1, maxPage);
		if (arrows != null)
			arrows(m_Page, maxPage, 1);
		if (text != null)
			text(m_Page, maxPage, applyPage && 1 < maxPage);
		if (m_Loaded)
			Load();
	}

	public void StartLoad()
	{
		m_Loaded = true;
		Load();
	}

	private void Load()
	{
		m_Page = Mathf.Clamp(m_Page, 1, maxPage);
		int start = applyPage ? (m_Page - 1) * m_Limit : 0;
		int count = Mathf.Min(m_ViewModels.Count - start, applyPage ? m_Limit : m_ViewModels.Count);
		List<GameObject> old = m_Items.FindAll(helper.Items.Contains); // what the helper cleared away is not kept
		m_Items = new List<GameObject>();
		foreach (GameObject item in old)
			helper.Items.Remove(item);
		for (int i = 0; i < count; i++) {
			T model = m_ViewModels[start + i];
			GameObject item = old.Find(o => m_Match(o, model));
			if (item != null) {
				old.Remove(item);
				helper.Items.Add(item);
			} else {
				item = Instantiate(m_Prefab) as GameObject;
				item.SetActive(true);
				helper.AddItem(item);
			}
			m_Items.Add(item);
			m_Apply(item, model);
		}
		old.ForEach(o => Destroy(o));
		RepositionItems();
	}

	public void RepositionItems()
	{
		for (int i = 0; i < m_Items.Count; i++)
			m_Items[i].transform.localPosition = helper.GetItemPosition(i, true);
		helper.UpdateScrollContentSize();
	}

	/// <summary>
	/// Every item of the page is made at once and none is culled, so there is no candidate list
	/// to rebuild.
	/// </summary>
	public void ResetCullingCandidateList()
	{
	}

	public void ForAllCullingCandidate(Action<GameObject> action)
	{
		m_Items.ForEach(action);
	}
}
