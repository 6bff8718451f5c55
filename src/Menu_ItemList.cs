using UnityEngine;

/// <summary>
/// The player's material items and how many of each, opened from the equipment screen.
/// </summary>
public class Menu_ItemList : EX2D_GUIController
{
	[SerializeField]
	private ItemsScrollView m_ItemsScrollView;

	private ItemModels m_ItemModels;

	protected override void LoadAPIData()
	{
		m_ConnectCount++;
		Singleton<LocalCacheManager>.I.Items.get(items => {
			m_ItemModels = items;
			m_LoadSuccessCount++;
		});
	}

	protected override void OnLoadedData()
	{
		base.OnLoadedData();
		GUIManager.OpenFooter(this, OnEscape, () => ShowHome());
	}

	/// The list's items are made by a coroutine of its own, which runs once the screen shows.
	public override void OnOpened()
	{
		base.OnOpened();
		m_ItemsScrollView.Init();
		m_ItemsScrollView.SetParentController(this);
		m_ItemsScrollView.SetItems(m_ItemModels.items, this, item => { });
	}

	public override void OnEscape()
	{
		Singleton<GUIBgManager>.I.Transition(this, GUIManager.GetMenu<Menu_Equipment>(), null, null, "bg_party");
	}
}
