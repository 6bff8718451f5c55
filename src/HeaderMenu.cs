using UnityEngine;

/// <summary>
/// The header's drop-down menu: its open and close buttons, the buttons inside it and the
/// notification badges, and the screen that owns the header while it is shown.
/// </summary>
public class HeaderMenu : MonoBehaviour
{
	[SerializeField]
	private HeaderButton m_MenuButton;
	[SerializeField]
	private GameObject m_AchievementButton;
	[SerializeField]
	private NotificationBadge m_NotificationBadge_Menu;
	[SerializeField]
	private NotificationBadge m_NotificationBadge_Present;
	[SerializeField]
	private NotificationBadge m_NotificationBadge_Message;
	[SerializeField]
	private NotificationBadge m_NotificationBadge_News;
	[SerializeField]
	private NotificationBadge m_NotificationBadge_Stamina;

	private EX2D_GUIController m_Owner;
	private bool m_IsEnableAchievement;

	public void Initialize()
	{
		m_MenuButton.Initialize();
		m_NotificationBadge_Menu.Init();
		m_NotificationBadge_Present.Init();
		m_NotificationBadge_Message.Init();
		m_NotificationBadge_News.Init();
		m_NotificationBadge_Stamina.Init();
	}

	public void SetOwner(EX2D_GUIController owner)
	{
		m_Owner = owner;
	}

	public EX2D_GUIController Owner
	{
		get { return m_Owner; }
	}

	public NotificationBadge NotificationBadge_Menu
	{
		get { return m_NotificationBadge_Menu; }
	}

	public NotificationBadge NotificationBadge_Present
	{
		get { return m_NotificationBadge_Present; }
	}

	public bool IsEnableAchievement
	{
		get { return m_IsEnableAchievement; }
		set
		{
			m_IsEnableAchievement = value;
			m_AchievementButton.SetActive(value);
		}
	}

	/// <summary>
	/// Each badge shows its own count; the menu badge shows the sum, so a closed menu still tells
	/// that something waits inside.
	/// </summary>
	public void SetNotificationCount(int presentCount, int messageCount, int newsCount, int staminaCount)
	{
		SetBadge(m_NotificationBadge_Present, presentCount);
		SetBadge(m_NotificationBadge_Message, messageCount);
		SetBadge(m_NotificationBadge_News, newsCount);
		SetBadge(m_NotificationBadge_Stamina, staminaCount);
		SetBadge(m_NotificationBadge_Menu, presentCount + messageCount + newsCount + staminaCount);
	}

	public void SetNewsBadgeCoount(int count)
	{
		int diff = count - m_NotificationBadge_News.getCount();
		SetBadge(m_NotificationBadge_News, count);
		SetBadge(m_NotificationBadge_Menu, Mathf.Max(0, m_NotificationBadge_Menu.getCount() + diff));
	}

	public void Open()
	{
		m_MenuButton.Open();
	}

	public void Close()
	{
		m_MenuButton.Close();
	}

	private static void SetBadge(NotificationBadge badge, int count)
	{
		badge.SetCount(count);
		badge.Show(false);
	}
}
