/*
 * Shows the account-ban notice with the support mail string inserted into the body, and switches
 * between the portrait and landscape layout groups. Its buttons compose a support mail, open the
 * terms page, or close. Closing runs the m_OnClose callback once and then drops it.
 */
using System;
using System.Text;
using UnityEngine;

public class Menu_BAN : EX2D_GUIController
{
	[SerializeField]
	private EX2D_Button m_ButtonOK;
	[SerializeField]
	private EX2D_Button m_ButtonMail;
	[SerializeField]
	private TextMesh m_TextCaption;
	[SerializeField]
	private TextMesh m_TextBody;
	[SerializeField]
	private TextMesh m_TextMail;
	[SerializeField]
	private GameObject m_PortlaitGroup;
	[SerializeField]
	private GameObject m_LandscapeGroup;

	#region GUIController Events

	protected override void LoadAPIData()
	{
		string body = GameString.GetString(Message.Common_msg.SYS_BAN);
		string mail = GameString.GetString(Message.Common_msg.SYS_BAN_MAIL_ADDRESS);

		m_TextBody.text = string.Format(body, mail);
	}

	protected override void OnLoadedData()
	{
		// Applies the current orientation so the matching layout group shows as soon as data is
		// loaded.
		OnOrientationChanged(Singleton<OrientationManager>.I.CurrentMode);
	}

	public override void OnOrientationChanged(OrientationManager.Orientation orientation)
	{
		m_PortlaitGroup.SetActive(orientation == OrientationManager.Orientation.PORTRAIT);
		m_LandscapeGroup.SetActive(orientation != OrientationManager.Orientation.PORTRAIT);
	}

	#endregion GUIController Events

	/// <summary>
	/// One-shot callback run after the panel closes through OnEscape. It is cleared after running,
	/// so a second escape does not repeat it.
	/// </summary>
	public Action m_OnClose = null;

	public override void OnEscape()
	{
		base.OnEscape();

		ClosePanel();
		if (m_OnClose != null)
		{
			m_OnClose();
			m_OnClose = null;
		}
	}

	public override void OnButtonPressed(EX2D_Button iButton)
	{
		// Buttons are told apart by GameObject name. Any name other than the two listed closes the
		// dialog, the same as escape.
		switch (iButton.name)
		{
			case "ButtonMail":
				string mailAddress = GameString.GetString(Message.Common_msg.SYS_BAN_MAIL_ADDRESS);
				string subject = Uri.EscapeDataString(GameString.GetString(Message.Common_msg.SYS_BAN_MAIL_SUBJECT));
				string body = GameString.GetString(Message.Common_msg.SYS_BAN_MAIL_BODY);
				string email = string.Empty;
				string name = string.Empty;
				string datetime = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
				string ip = string.Empty;
				string version = NetworkNative.getNativeVersionName();
				// The body template receives five values in this order: email, name, local time,
				// ip, app version. Both subject and body are URL-escaped for the mailto link.
				string encBody = Uri.EscapeDataString(string.Format(body, email, name, datetime, ip, version));
				Application.OpenURL("mailto:" + mailAddress + "?subject=" + subject + "&body=" + encBody);
				break;
			case "ButtonTerms":
				Menu_WebView webview = GUIManager.GetMenu<Menu_WebView>();
				webview.OpenURL("/tos/agreement", GameString.GetString(Message.Common_msg.REG_AGREEMENT_CHECK_1));
				break;
			default:
				OnEscape();
				break;
		}
	}
}
