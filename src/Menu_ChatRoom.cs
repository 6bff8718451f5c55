using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The messages between the player and one friend, and a field to send a new one. Back returns
/// to the screen that opened it.
/// </summary>
public class Menu_ChatRoom : EX2D_GUIController
{
	[SerializeField]
	private MessageBalloonScrollView m_ScrollView;
	[SerializeField]
	private Keyboard m_KeyboardMessage;
	[SerializeField]
	private TextMesh m_TextFriendName;

	private CharaModel m_FriendChara;
	private int m_FriendId;
	private System.Type m_MenuToBack;
	private int m_MyUserId;
	private List<MessageModel> m_Messages = new List<MessageModel>();

	public void SetFriendInfo(CharaModel chara, int friendId)
	{
		m_FriendChara = chara;
		m_FriendId = friendId;
	}

	public void SetMenuToBack(System.Type menuType)
	{
		m_MenuToBack = menuType;
	}

	protected override void LoadAPIData()
	{
		m_ConnectCount++;
		Singleton<LocalCacheManager>.I.My.get(userMy => {
			m_MyUserId = userMy.my.id;
			RequestMessages("/message/list", HTTP.MakePostParams2("toUserId", m_FriendId.ToString()), () => m_LoadSuccessCount++);
		});
	}

	protected override void OnLoadedData()
	{
		base.OnLoadedData();
		m_TextFriendName.text = m_FriendChara != null ? m_FriendChara.name : string.Empty;
		m_ScrollView.SetParentController(this);
		m_ScrollView.Init(m_MyUserId);
		GUIManager.OpenFooter(this, OnEscape);
	}

	/// <summary>
	/// The balloons are added once the menu is shown: the scroll view fills them in a coroutine.
	/// </summary>
	public override void OnOpened()
	{
		base.OnOpened();
		m_ScrollView.SetMessages(m_Messages, false);
	}

	private void RequestMessages(string api, Dictionary<string, string> param, Action onSucceeded)
	{
		Singleton<HTTPRequest2>.I.RequestAPI<MessageListModel>(api, param, result => {
			if (result.IsError()) {
				LoadingErrorOccured(result);
				return;
			}
			m_Messages = result.messages ?? new List<MessageModel>();
			onSucceeded();
		});
	}

	/// <summary>
	/// An empty message (spaces only) is not sent.
	/// </summary>
	private void SendMessage()
	{
		string body = m_KeyboardMessage.InputText;
		if (string.IsNullOrEmpty(body) || body.Trim().Length == 0)
			return;
		ControllerEnabled = false;
		Singleton<GUIManager>.I.DispConnecting(true);
		Singleton<HTTPRequest2>.I.RequestAPI<MessageListModel>("/message/send", HTTP.MakePostParams2("toUserId", m_FriendId.ToString(), "body", body), result => {
			Singleton<GUIManager>.I.DispConnecting(false);
			ControllerEnabled = true;
			if (result.IsError()) {
				Dialog.ErrorDialog(result);
				return;
			}
			m_KeyboardMessage.InputText = string.Empty;
			m_Messages = result.messages ?? m_Messages;
			m_ScrollView.SetMessages(m_Messages, true);
		});
	}

	public override void OnButtonPressed(EX2D_Button iButton)
	{
		base.OnButtonPressed(iButton);
		// The message field opens the keyboard on its own tap.
		if (iButton.gameObject == m_KeyboardMessage.gameObject)
			m_KeyboardMessage.Open(null);
		switch (iButton.name) {
		case "ButtonSend":
			SendMessage();
			break;
		}
	}

	public override void OnEscape()
	{
		EX2D_GUIController back = m_MenuToBack != null ? GUIManager.GetMenu(m_MenuToBack.Name) : null;
		Singleton<GUIBgManager>.I.Transition(this, back ?? GUIManager.GetMenu<Menu_Home>(), null, null, "bg_02", true, true);
	}
}
