/*
 * Drives the configuration screen: it loads the user's settings from the server, shows each on/off
 * setting as a pair of buttons, and sends every toggle back to the server, repainting the switch
 * only once the server accepts it. LoadAPIData fetches the settings, then OnLoadedData opens the
 * footer and paints the switches from m_UserSettings. A toggle writes the new value into
 * m_UserSettings first and calls UpdateSetting; success repaints and applies the value, failure
 * restores the previous one. The same screen also deletes the cache, shows Facebook login state
 * and redeems serial codes picked from a server list.
 */
using UnityEngine;
using System.Collections.Generic;

public class Menu_Config : EX2D_GUIController
{
	/// <summary>
	/// These strings are the values held in the setting fields and sent in requests; SwitchChange
	/// treats any value other than ON as off.
	/// </summary>
	private const string ON = "on";
	private const string OFF = "off";

	private UserSettingModel m_UserSettings;

	/// <summary>
	/// The footer wrappers call these only when non-null, so nulling them makes the footer's escape
	/// and home buttons do nothing until SetFooterCallback assigns them again.
	/// </summary>
	private System.Action OnEscapeFooter;
	private System.Action ShowHomeFooter;
	private bool m_errorOccured = false;

	private Dialog safetyoffDialog;

	/// <summary>
	/// Holds the serial code input dialog so OnSerialCodeInput can read its InputText after the
	/// player answers.
	/// </summary>
	private Dialog m_CurrentDialog;
	[SerializeField]
	private GameObject m_Collider;
	[SerializeField]
	private GameObject m_ButtonSerial;
	
	[SerializeField]
	private EX2D_ScrollView m_Scroll;

	[SerializeField]
	private EX2D_Button buttonFacebookLogin;
	[SerializeField]
	private EX2D_Button buttonFacebookLogout;
	[SerializeField]
	private PrefabLocator _facebookUserPictureSpriteLocator;
	private FacebookUserPictureSprite facebookUserPictureSprite
	{
		get {
			// Resolved through the locator on every access rather than stored in a field.
			return _facebookUserPictureSpriteLocator.GetInstance<FacebookUserPictureSprite>();
		}
	}
	/// <summary>
	/// Id of the serial picked in the selection dialog; sent with the typed code to /serial/input.
	/// </summary>
	private int m_SelectedSerialCodeId;

	private void Awake()
	{
		buttonFacebookLogin.SetOnPressedDelegate(OnButtonFacebookPressed);
		buttonFacebookLogout.SetOnPressedDelegate(OnButtonFacebookPressed);
	}

	/// <summary>
	/// Each request bumps m_ConnectCount, and its outcome bumps exactly one of m_LoadSuccessCount
	/// or m_LoadFailedCount.
	/// </summary>
	protected override void LoadAPIData()
	{
		++ m_ConnectCount;
		Singleton<HTTPRequest2>.I.RequestAPI<UserSettingModel>("/usersetting/my", result=>{
			OperateSettingResponse(result, () => {
				m_UserSettings = result;
				++ m_LoadSuccessCount;
				// CheckEnableSireal passes true, so the serial button is shown whenever the
				// settings load.
				CheckEnableSireal(enable =>
				{
					m_ButtonSerial.SetActive(enable);
				});
			}, () => {
				++ m_LoadFailedCount;
			});
		});
	}

	protected override void OnLoadedData()
	{
		gameObject.SetActive(true);

		// Hides the input-blocking collider; the stopper dialog shows it again while it is open.
		m_Collider.SetActive(false);
		OpenFooter();
		GUIManager.SetFooterKey("Config");

		UpdateButtonOnOff(m_UserSettings);

		UpdateButtonAppearance();
	}

	private void OpenFooter()
	{
		// The lambdas read the fields when the footer button is pressed instead of capturing the
		// delegates, so later swaps (such as nulling them during the stopper dialog) take effect
		// without reopening the footer.
		GUIManager.OpenFooter(this, () => {
			if (OnEscapeFooter != null) {
				OnEscapeFooter();
			}
		}, () => {
			if (ShowHomeFooter != null) {
				ShowHomeFooter();
			}
		});
		SetFooterCallback();
	}

	private void SetFooterCallback()
	{
		OnEscapeFooter = () => {
			OnEscape();
		};
		ShowHomeFooter = () => {
			ShowHome();
		};
	}

	/// <summary>
	/// Also replaces m_UserSettings, so the password dialog can pass the server's reply and have
	/// both the model and the safety switch reflect it.
	/// </summary>
	public void UpdateButtonOnOff(UserSettingModel settingModel)
	{
		m_UserSettings = settingModel;

		SwitchChange("ButtonBgm", settingModel.setting.bgm);
		SwitchChange("ButtonSound", settingModel.setting.sound);
		SwitchChange("ButtonStopper", settingModel.setting.stopper);
		SwitchChange("ButtonSafety", settingModel.setting.safety);
		SwitchChange("ButtonRotation", settingModel.setting.autorotation);
		SwitchChange("ButtonQuality", settingModel.setting.highquality);
	}

	protected override void OnPreClose()
	{
		GUIManager.CloseFooter();
	}

	public override void OnEscape()
	{
		Singleton<GUIBgManager>.I.Transition(this,
			GUIManager.GetMenu<Menu_Home>(),
			()=>{}, null, "bg_02");
	}

	/// <summary>
	/// Blocks input and shows the connecting indicator, then sends five setting fields; safety goes
	/// through the password dialog's own request.
	/// </summary>
	private void UpdateSetting(System.Action onSucceeded = null, System.Action onFailed = null)
	{
		++ m_ConnectCount;
		ControllerEnabled = false;
		Singleton<GUIManager>.I.DispConnecting(true);
		Dictionary<string, string> map = new Dictionary<string, string>();
		map.Add("bgm", m_UserSettings.setting.bgm);
		map.Add("sound", m_UserSettings.setting.sound);
		map.Add("stopper", m_UserSettings.setting.stopper);
		map.Add("autorotation", m_UserSettings.setting.autorotation);
		map.Add("highquality", m_UserSettings.setting.highquality);

		Singleton<HTTPRequest2>.I.RequestAPI<UserSettingModel>("/usersetting/replace", map, delegate(UserSettingModel result) {
			// The indicator is hidden before the result is checked, so it closes on both outcomes.
			Singleton<GUIManager>.I.DispConnecting(false);

			OperateSettingResponse(result, delegate() {
				if (onSucceeded != null) {
					onSucceeded();
				}
				++ m_LoadSuccessCount;
				ControllerEnabled = true;
				// The reply's password flag is overwritten with the one held before the request
				// before the reply is cached.
				result.password =  m_UserSettings.password;
				Singleton<LocalCacheManager>.I.UserSettings.Update(result);
				// Registers the same cache update to run again when Progress closes.
				Progress.CloseAction = () => {
					Singleton<LocalCacheManager>.I.UserSettings.Update(result);
				};
			}, () => {
				if (onFailed != null) {
					onFailed();
				}
				++ m_LoadFailedCount;
			});
		});
	}

	public override void OnButtonPressed(EX2D_Button iButton)
	{
		// Presses during a scroll are ignored so a drag across a button is not taken as a tap.
		if (m_Scroll.IsScrolling()) {
			return;
		}
		switch (iButton.name)
		{
		// The parent's name picks the setting and the child's name the value, e.g. DeactiveOn
		// under ButtonBgm calls PressSwitchButton("ButtonBgm", "on").
		case "DeactiveOn": 	PressSwitchButton(iButton.transform.parent.name, ON);		break;
		case "DeactiveOff": PressSwitchButton(iButton.transform.parent.name, OFF);		break;
		case "ButtonAdvance":
			ClosePanel("None");
			GUIManager.GetMenu<Menu_Advanced>().OpenPanel("None");
			break;
		case "ButtonSerial":
			GetSerialList();
			break;
		default: 			PressButton(iButton.transform.parent.name);		break;
		}
	}

	private void SwitchChange(string name, string onOff)
	{
		// Looks for the switch group at the unscrolled path first, then inside the scroll view.
		var buttonGroup = gameObject.transform.FindChild("ConfigSwitchesParent/ConfigSwitches/" + name);
		if(!buttonGroup){
			buttonGroup = gameObject.transform.FindChild("ConfigScroll/ScrollViewContent/ConfigSwitchesParent/ConfigSwitches/" + name);
		}
		var active = onOff == ON;
		var deactive = !active;

		// Worked case for "on": ActiveOn and DeactiveOff are shown, DeactiveOn and ActiveOff
		// hidden, so only the gray "off" button can be pressed.
		buttonGroup.FindChild("DeactiveOn").gameObject.GetComponent<EX2D_Button>().SetGrayScale(true);
		buttonGroup.FindChild("DeactiveOff").gameObject.GetComponent<EX2D_Button>().SetGrayScale(true);

		buttonGroup.FindChild("ActiveOn").gameObject.SetActive(active);
		buttonGroup.FindChild("DeactiveOn").gameObject.SetActive(deactive);
		buttonGroup.FindChild("ActiveOff").gameObject.SetActive(deactive);
		buttonGroup.FindChild("DeactiveOff").gameObject.SetActive(active);
	}

	/// <summary>
	/// Writes the value into the model before the request, builds success and failure callbacks per
	/// setting, then calls UpdateSetting; an unknown name returns without any request.
	/// </summary>
	private void PressSwitchButton(string name, string onOff)
	{
		System.Action success = null;
		System.Action failed = null;

		switch (name)
		{
		case "ButtonBgm":
			m_UserSettings.setting.bgm = onOff;

			success = delegate() {
				SwitchChange(name, onOff);
				Singleton<Sounds>.I.BGMEnabled = (onOff == ON);
			};

			failed = delegate() {
				// OppositeString turns the pressed value back into the previous one, e.g. "on"
				// restores "off".
				m_UserSettings.setting.bgm = OppositeString(onOff);
			};
			break;
		case "ButtonSound":
			m_UserSettings.setting.sound = onOff;

			success = delegate() {
				Singleton<Sounds>.I.SEEnabled = (onOff == ON);
				SwitchChange(name, onOff);
                Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.Click);
			};

			failed = delegate() {
				m_UserSettings.setting.sound = OppositeString(onOff);
			};
			break;
		case "ButtonStopper":
			m_UserSettings.setting.stopper = onOff;

			success = delegate() {

				SwitchChange(name, onOff);
				string dialog_message;
				if (onOff == ON) {
					dialog_message = GameString.GetString("STOPPER_ON");
				} else {
					dialog_message = GameString.GetString("STOPPER_OFF");
				}
				// Input is blocked, the collider shown and the footer callbacks cleared until the
				// OK dialog is dismissed, when all three are restored.
				ControllerEnabled = false;
				m_Collider.SetActive(true);
				OnEscapeFooter = null;
				ShowHomeFooter = null;
				Dialog.OKDialog(dialog_message, delegate() {
					SetFooterCallback();
					m_Collider.SetActive(false);
					ControllerEnabled = true;
				});
			};

			failed = delegate() {
				m_UserSettings.setting.stopper = OppositeString(onOff);
			};
			break;
		case "ButtonSafety":
			// Safety changes nothing locally; after a successful settings request it opens the
			// password dialog, choosing TO_ON when safety is currently OFF and TO_OFF otherwise.
			success = delegate() {
				Menu_ConfigPasswordDialog d = GUIManager.GetMenu<Menu_ConfigPasswordDialog>();
				if (m_UserSettings.setting.safety == OFF) {
					d.BootMode = Menu_ConfigPasswordDialog.BOOT_MODE.TO_ON;
				} else {
					d.BootMode = Menu_ConfigPasswordDialog.BOOT_MODE.TO_OFF;
				}
				d.OpenPanel();
			};
			break;
		case "ButtonRotation":
			// Turning rotation off stores the current orientation name, e.g. "Portrait", instead
			// of OFF; SwitchChange still shows such a value as off.
			string prevAutorotation = m_UserSettings.setting.autorotation;
			if (onOff == ON) {
				m_UserSettings.setting.autorotation = ON;
			} else {
				m_UserSettings.setting.autorotation = Screen.orientation.ToString();
			}

			success = delegate() {
				SwitchChange(name, onOff);
				Singleton<OrientationManager>.I.EnableScreenAutoRotation(m_UserSettings.setting);
				
			};

			failed = delegate() {
				m_UserSettings.setting.autorotation = prevAutorotation;
			};
			break;

		case "ButtonQuality":
			string prevHighQuality = m_UserSettings.setting.highquality;

			m_UserSettings.setting.highquality = onOff;
			// The effect setting is applied immediately, before the request, and again on success.
			Singleton<UserSettings>.I.IsHighQualityEffect = (onOff == ON);
			
			success = delegate() {
				SwitchChange(name, onOff);
				Singleton<UserSettings>.I.IsHighQualityEffect = (onOff == ON);
				
			};
			
			failed = delegate() {
				m_UserSettings.setting.highquality = prevHighQuality;
			};
			break;
		default:
			return;
		}

		UpdateSetting(success, failed);
	}

	/// <summary>
	/// Handles buttons that are not switches; only ButtonCache does anything.
	/// </summary>
	public void PressButton(string name)
	{
		switch (name)
		{
		case "ButtonCache":
			ControllerEnabled = false;
			Dialog.Open("None", GameString.GetString(Message.Common_msg.CONFIG_CACHE_YN), EX2D_DialogType.YESNO, (type) => {
				if (type == EX2D_DialogButtonType.YES) {
					// After YES the cache is deleted and the disk error flag cleared; input is
					// re-enabled only once the completion dialog is closed.
					Cache.DeleteCache ();
					Singleton<ResourceManager>.I.DiskError = false;
					Dialog.Open("None", GameString.GetString(Message.Common_msg.CONFIG_CACHE_COMPLETE), EX2D_DialogType.OK, (type_ok) => {
						ControllerEnabled = true;
					});
				}
			});
			break;
		default: break;
		}
	}

	/// <summary>
	/// Updates the model and the switch locally without sending a request.
	/// </summary>
	public void ChangeSafety(bool on)
	{
		if (on) {
			m_UserSettings.setting.safety = ON;
			SwitchChange("ButtonSafety", ON);
		} else {
			m_UserSettings.setting.safety = OFF;
			SwitchChange("ButtonSafety", OFF);
		}
	}

	void DialogCallback(EX2D_DialogButtonType btn)
	{
		if (btn == EX2D_DialogButtonType.YES) {
		}
	}
	
	/// <summary>
	/// Logs the error code; on success runs onSuccess, otherwise shows an error dialog and runs
	/// onFail right away without waiting for it, returning to the title once the dialog closes if
	/// the code is ERR_UNKNOWN.
	/// </summary>
	private void OperateSettingResponse(UserSettingModel result, System.Action onSuccess, System.Action onFail = null)
	{
		Debug.Log(result.GetErrorCode().ToString());
		switch (result.GetErrorCode()) 
		{
		case ErrorCode.ERR_SUCCESS: {
			if (onSuccess != null) {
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
			if (onFail != null) {
				onFail();
			}
			break;
		}
	}

	protected override bool OnTouchMoved(Vector3 inputPosition, Vector3 aDeltaPosition)
	{
		// Forwards the drag to the scroll view before the base handling.
		m_Scroll.Scroll(inputPosition, aDeltaPosition);
		return base.OnTouchMoved(inputPosition, aDeltaPosition);
	}

	private void UpdateButtonAppearance()
	{
		// Exactly one of the login and logout buttons is shown; the user picture shows and loads
		// only while logged in.
		buttonFacebookLogin.gameObject.SetActive(! FacebookService.IsLoggedIn);
		buttonFacebookLogout.gameObject.SetActive(FacebookService.IsLoggedIn);
		facebookUserPictureSprite.gameObject.SetActive(FacebookService.IsLoggedIn);
		if (FacebookService.IsLoggedIn) {
			facebookUserPictureSprite.LoadUserPicture(FacebookService.Me.pictureUrl);
		}
	}

	private void OnButtonFacebookPressed(EX2D_Button btn)
	{
		// Both Facebook buttons share this handler; the current login state picks the action, and
		// the buttons are refreshed when it completes.
		if (FacebookService.IsLoggedIn) {
			FacebookService.Logout(false, () =>
			                       {
				UpdateButtonAppearance();
			});
		} else {
			FacebookService.Login(() => {
				UpdateButtonAppearance();
			});
		}
	}

	// シリアルIDリストを取得
	// ユーザーにシリアルIDを選択させて入力
	// シリアルIDを入力
	public void GetSerialList()
	{
		Singleton<HTTPRequest2>.I.RequestAPI<SerialsModel>("/serial/list", response=>{

			OperateSerialResponse(response, () => {
				ShowSerialIDList(response.serials);
			});

		});
	}

	private void ShowSerialIDList(List<SerialModel> serials)
	{
		// A null or empty list shows a not-found dialog and opens no selection.
		if (serials == null || serials.Count <= 0) {
			Dialog.Open("ScaleIn", GameString.GetString(Message.Common_msg.SERIAL_CODE_NOT_FOUND), EX2D_DialogType.OK);
			return;
		}

		System.DateTime utc_1970 = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
		Dictionary<int, string> selectionNameList = new Dictionary<int, string>();

		foreach (SerialModel serial in serials) {
			// endDate counts seconds since the Unix epoch in UTC, e.g. 86400 gives 1970-01-02
			// 00:00 UTC, then converted to local time.
			System.DateTime limitDateTime = utc_1970.AddSeconds(serial.endDate).ToLocalTime();
			string until = limitDateTime.ToString(GameString.GetString(Message.Common_msg.FORMAT_DATETIME));

			string item = "<color=cyan>" + serial.name + "</color>";
			item += "\n" + string.Format(GameString.GetString(Message.Common_msg.UNTIL), until);
			// Keyed by serial id; Dictionary.Add throws if two serials share an id.
			selectionNameList.Add(serial.id, item);
		}

		Dialog.SelectionDialog(
			GameString.GetString(Message.Common_msg.SERIAL),
			GameString.GetString(Message.Common_msg.SERIAL_SELECTION),
			GameString.GetString(Message.Common_msg.SERIAL_DESCRIPTION),
			selectionNameList,
			(buttonType, message, selectedIndex) => {
				// selectedIndex is used as a position in serials, so the dialog's entries must
				// follow the list's order; a negative index opens nothing.
				if (selectedIndex > -1) {
					m_SelectedSerialCodeId = serials[selectedIndex].id;
					m_CurrentDialog = Dialog.Open("ScaleIn",
						GameString.GetString(Message.Common_msg.SERIAL) + "\n" +
					    message,
						EX2D_DialogType.INPUT_YESNO,
						OnSerialCodeInput,
						GameString.GetString(Message.Common_msg.SERIAL_ONLY_ONCE_WARNING)
					);
				}
			}
		);
	}

	private void OnSerialCodeInput(EX2D_DialogButtonType buttonType)
	{
		// Only OK or YES proceed; an empty code shows an error and sends nothing.
		if (buttonType == EX2D_DialogButtonType.OK || buttonType == EX2D_DialogButtonType.YES) {
			string code = m_CurrentDialog.InputText;
			if (string.IsNullOrEmpty(code)) {
				Dialog.ErrorDialog(Message.error_msg.ERR_SERIAL_EMPTY_CODE);
				return;
			}

			Dictionary<string,string> param = HTTP.MakePostParams2(new string[]{
				"id", m_SelectedSerialCodeId.ToString(),
				"code", code
			});
			Singleton<HTTPRequest2>.I.RequestAPI<SerialsModel>("/serial/input", param, response => {
				OperateSerialResponse(response, ShowSuccessInputSerialDialog);
			});
		}
	}

	private void ShowSuccessInputSerialDialog()
	{
		Dialog.Open("ScaleIn", GameString.GetString(Message.Common_msg.SERIAL_CODE_SUCCESS) + "\n" + GameString.GetString(Message.Common_msg.NOTICE_PRESENT), EX2D_DialogType.OK);
	}

	/// <summary>
	/// Unlike OperateSettingResponse, onFail runs only after the error dialog is closed.
	/// </summary>
	private void OperateSerialResponse(SerialsModel response, System.Action onSuccess, System.Action onFail = null)
	{
		switch (response.GetErrorCode()) 
		{
		case ErrorCode.ERR_SUCCESS: {
			if (onSuccess != null) {
				onSuccess();
			}
			return;
		}
		default:
			Dialog.ErrorDialog(response, (ErrorCode errorCode) => {
				if (onFail != null) {
					onFail();
				}
				if (errorCode == ErrorCode.ERR_UNKNOWN) {
					ReturnTitle();
				}
			});
			break;
		}
	}

	private string OppositeString(string onOff)
	{
		if (onOff == ON){
			return OFF;
		}
		if (onOff == OFF) {
			return ON;
		}
		// Any value other than ON or OFF logs an error and yields null.
		Debug.LogError("Need 'on' or 'off'!");
		return null;
	}

	/// <summary>
	/// Reports true whenever a callback is given.
	/// </summary>
	private void CheckEnableSireal(System.Action<bool> complate)
	{
		if( complate != null ){
			complate(true);
		}
	}
}
