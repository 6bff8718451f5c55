using UnityEngine;
using System;

/// <summary>
/// Page buttons and page text of a paged list. The list is fetched page by page from the server,
/// so a press only reports the wanted page through PageChanged; SetPages shows what arrived.
/// </summary>
public class UIPagingOperator : MonoBehaviour
{
	[SerializeField]
	private EX2D_Button m_ButtonPrev;
	[SerializeField]
	private EX2D_Button m_ButtonNext;
	[SerializeField]
	private TextMesh m_TextPage;

	private int m_CurrentPage = 1;
	private int m_MaxPage = 1;

	public event Action<int> PageChanged;

	public int currentPage
	{
		get { return m_CurrentPage; }
	}

	public void Init()
	{
		PageChanged = null;
		m_ButtonPrev.SetOnPressedDelegate(btn => ChangePage(m_CurrentPage - 1));
		m_ButtonNext.SetOnPressedDelegate(btn => ChangePage(m_CurrentPage + 1));
		SetPages(1, 1);
	}

	/// <summary>
	/// page counts from 1; pages of 0 (an empty list) shows as one page.
	/// </summary>
	public void SetPages(int page, int pages)
	{
		m_MaxPage = Mathf.Max(1, pages);
		m_CurrentPage = Mathf.Clamp(page, 1, m_MaxPage);
		m_TextPage.text = m_CurrentPage + "/" + m_MaxPage;
		m_ButtonPrev.gameObject.SetActive(1 < m_CurrentPage);
		m_ButtonNext.gameObject.SetActive(m_CurrentPage < m_MaxPage);
	}

	private void ChangePage(int page)
	{
		if (page < 1 || m_MaxPage < page)
			return;
		m_CurrentPage = page;
		if (PageChanged != null)
			PageChanged(page);
	}
}
