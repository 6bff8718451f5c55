/*
 * Password panel that turns the safety setting on or off on the server. Menu_Config sets BootMode
 * before opening it; LoadAPIData clears and re-reads the cached user settings, and OnLoadedData
 * shows only the current password field for TO_OFF, or the new and confirm fields for TO_ON,
 * adding the current field when a password already exists. Save checks the typed fields, posts
 * them to /usersetting/replacepassword, and on success updates the cache and Menu_Config's
 * switches before closing.
 */
using UnityEngine;
using System.Collections.Generic;

public class Menu_ConfigPasswordDialog : EX2D_GUILayer
{
	public enum BOOT_MODE {
		TO_OFF,
		TO_ON
	}

	/// <summary>
	/// The keyboard that is open, if any; each button press closes it first.
	/// </summary>
	private Keyboard m_CurrentKeyboard;
	private GameObject m_CurrentPasswordGroup;
	private GameObject m_NewPasswordGroup;
	private Keyboard m_CurrentPasword;
	private Keyboard m_NewPassword;
	private Keyboard m_ConfirmPassword;
	private Transform CacheTrans;
	private UserSettingModel m_UserSetting;
	private BOOT_MODE m_BootMode;

	public TextMesh m_LabelNewConfirmPassword;
	public TextMesh m_LabelNewPassword;
	/// <summary>
	/// Layout positions chosen by how many password fields are shown.
	/// </summary>
	public Vector3 NewPasswordPosition3Column;
	public Vector3 NewPasswordPosition2Column;
	public Vector3 PasswordPosition1Column;

	private void Awake()
	{
		CacheTrans = transform;
		m_CurrentPasswordGroup = CacheTrans.FindChild("CurrentPassword").gameObject;
		m_NewPasswordGroup = CacheTrans.FindChild("NewPassword").gameObject;
		m_CurrentPasword = CacheTrans.FindChild("CurrentPassword/KeyboardCurrentPassword").GetComponent<Keyboard>();
		m_NewPassword = CacheTrans.FindChild("NewPassword/KeyboardNewPassword").GetComponent<Keyboard>();
		m_ConfirmPassword = CacheTrans.FindChild("NewPassword/KeyboardNewConfirmPassword").GetComponent<Keyboard>();
	}

	protected override void LoadAPIData()
	{
		Singleton<LocalCacheManager>.I.UserSettings.Clear();
		++ m_ConnectCount;
		Singleton<LocalCacheManager>.I.UserSettings.@get((setting) => {
			m_UserSetting = setting;
			++ m_LoadSuccessCount;
		});
	}

	protected override void OnLoadedData()
	{
		// All three fields are emptied on every open so earlier text does not carry over.
		m_CurrentPasword.Clear();
		m_NewPassword.Clear();
		m_ConfirmPassword.Clear();
		gameObject.SetActive(true);
		m_CurrentPasswordGroup.gameObject.SetActive(false);
		m_NewPasswordGroup.SetActive(true);
		
		if (m_BootMode == BOOT_MODE.TO_OFF) {
			m_CurrentPasswordGroup.SetActive(true);
			m_NewPasswordGroup.SetActive(false);
			m_CurrentPasswordGroup.transform.localPosition = PasswordPosition1Column;
			
		} else {
			// When the user already has a password, the current field is shown too and the new
			// group moves to the three-field position.
			if (m_UserSetting.password) {
				m_CurrentPasswordGroup.gameObject.SetActive(true);
				m_CurrentPasswordGroup.transform.localPosition = new Vector3(0, 0, 0);
				m_NewPasswordGroup.gameObject.SetActive(true);
				m_NewPasswordGroup.transform.localPosition = NewPasswordPosition3Column;
			}
			else {
				m_CurrentPasswordGroup.gameObject.SetActive(false);
				m_NewPasswordGroup.gameObject.SetActive(true);
				m_NewPasswordGroup.transform.localPosition = NewPasswordPosition2Column;
				
			}
		}
		CheckInputModal();
	}

	/// <summary>
	/// TO_OFF checks only the current password; TO_ON checks the new and confirm fields the same
	/// way and requires them to match. Any failed check shows a dialog and returns before the
	/// request.
	/// </summary>
	protected override void Save()
	{
		if (m_BootMode == BOOT_MODE.TO_OFF) {
			if (m_CurrentPasword.IsEmpty() || m_CurrentPasword.CheckLength(4) || !m_CurrentPasword.CheckAlpabet()) {
				Dialog.OKDialog(Message.Common_msg.SAFETY_ERROR_PASSWORD_0001, null);
				return;
			}
		}else{
			if (m_NewPassword.IsEmpty() || m_NewPassword.CheckLength(4) || !m_NewPassword.CheckAlpabet()) {
				Dialog.OKDialog(Message.Common_msg.SAFETY_ERROR_PASSWORD_0003, null);
				return;
			}

			if (m_ConfirmPassword.IsEmpty() || m_ConfirmPassword.CheckLength(4) || !m_ConfirmPassword.CheckAlpabet()) {
				Dialog.OKDialog(Message.Common_msg.SAFETY_ERROR_PASSWORD_0002, null);
				return;
			}

			if( m_ConfirmPassword.GetText() != m_NewPassword.GetText() ){
				Dialog.OKDialog(Message.Common_msg.SAFETY_ERROR_PASSWORD_COMPARE, null);
				return;
			}
				
		}

		Dictionary<string, string> map = new Dictionary<string, string>();
		
		if (m_BootMode == BOOT_MODE.TO_OFF) {
			map.Add("status", "off");
			map.Add("nowpassword", m_CurrentPasword.GetText());
		}else{
			map.Add("status", "on");
			// TO_ON still sends nowpassword, which is empty when the current field was hidden.
			map.Add("nowpassword", m_CurrentPasword.GetText());
			map.Add("newpassword", m_NewPassword.GetText());
			map.Add("confirmpassword", m_ConfirmPassword.GetText());
		}
		
		Singleton<HTTPRequest2>.I.RequestAPI<UserSettingModel>("/usersetting/replacepassword", map, delegate(UserSettingModel m) {
			
			OperateSettingResponse(m, delegate() {
				Singleton<LocalCacheManager>.I.UserSettings.Update(m);
				m_UserSetting = m;
				// After the mode's OK dialog, Menu_Config is repainted from the reply and the
				// panel closes.
				if (m_BootMode == BOOT_MODE.TO_ON) {
					Dialog.OKDialog(Message.Common_msg.SAFETY_ON, () => {
						GUIManager.GetMenu<Menu_Config>().UpdateButtonOnOff(m);
						_ClosePanel();
					});
				}else{
					Dialog.OKDialog(Message.Common_msg.SAFETY_OFF, () => {
						GUIManager.GetMenu<Menu_Config>().UpdateButtonOnOff(m);
						_ClosePanel();
					});
				}
			}, () => {

			});
		});
	}

	protected override void OnPreClose()
	{
		ResetInputModal();
		// Re-enables the footer's input when the panel closes.
		GUIManager.GetMenu<Menu_Footer>().ControllerEnabled = true;
	}

	public override void OnButtonPressed(EX2D_Button iButton)
	{
		if (m_CurrentKeyboard != null) {
			// Closes any open keyboard with an empty string before the pressed button is handled.
			m_CurrentKeyboard.Close(string.Empty);
			Debug.Log("Close");
		}
		switch (iButton.name) {
		case "ButtonCancel":
				_ClosePanel();
			break;
		case "ButtonSend":
				Save();
			break;
		case "KeyboardCurrentPassword":
			m_CurrentKeyboard = iButton.GetComponent<Keyboard>();
			// Each keyboard copies its text into its field only on SUCCESS and always clears
			// m_CurrentKeyboard.
			m_CurrentKeyboard.Open(delegate(Keyboard.RESULT result, string text) {
				if (result == Keyboard.RESULT.SUCCESS) {
					m_CurrentPasword.SetText(text);
				}
				m_CurrentKeyboard = null;
			});
			break;
		case "KeyboardNewPassword":
			m_CurrentKeyboard = iButton.GetComponent<Keyboard>();
			m_CurrentKeyboard.Open(delegate(Keyboard.RESULT result, string text) {
				if (result == Keyboard.RESULT.SUCCESS) {
					m_NewPassword.SetText(text);
				}
				m_CurrentKeyboard = null;
			});
			break;
		case "KeyboardNewConfirmPassword":
			m_CurrentKeyboard = iButton.GetComponent<Keyboard>();
			m_CurrentKeyboard.Open(delegate(Keyboard.RESULT result, string text) {
				if (result == Keyboard.RESULT.SUCCESS) {
					m_ConfirmPassword.SetText(text);
				}
				m_CurrentKeyboard = null;
			});
			break;
		}
	}

	/// <summary>
	/// On failure onFail runs right away, and the return to title happens only after the error
	/// dialog closes with ERR_UNKNOWN.
	/// </summary>
	private void OperateSettingResponse(UserSettingModel result, System.Action onSuccess, System.Action onFail = null)
	{
		Debug.Log(result.GetErrorCode().ToString());
		switch (result.GetErrorCode()) 
		{
		case ErrorCode.ERR_SUCCESS: {
			if(onSuccess != null){
				onSuccess();
			}
			return;
		}
		default:
			Dialog.ErrorDialog(result, (ErrorCode errorCode) => {
				if (errorCode == ErrorCode.ERR_UNKNOWN) {
					ReturnTitle();
				}
			});
			if(onFail != null){
				onFail();
			}
			break;
		}
	}
	/// <summary>
	/// Must be set before OpenPanel, because OnLoadedData and Save both read it.
	/// </summary>
	public BOOT_MODE BootMode {
		get {
			return m_BootMode;
		}
		set {
			m_BootMode = value;
		}
	}
}
