/*
 * Drives the advanced-account menu as a small state machine: m_state names the current screen, and
 * each transition first hides every panel through PreStateChange and then shows one group.
 * OnLoadedData reads the cached user extension and opens either the registered view or the notice
 * screen. Button presses gather the mail address, passwords, secret question and answer into
 * fields through Keyboard callbacks. The Submit methods validate those fields and post requests,
 * and OperateRegisterResponse updates the cache before showing a completion dialog. OnEscape steps
 * back one screen based on m_state, and Awake must run first because it caches the child groups
 * that every transition toggles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Overrides the EX2D_GUIController hooks for loading, escape and button presses, so all navigation
/// enters through OnLoadedData, OnButtonPressed and OnEscape.
/// </summary>
public class Menu_Advanced : EX2D_GUIController {

	[SerializeField]
	private STATE m_state = STATE.NONE;
	/// <summary>
	/// Child groups are looked up by name in Awake, so the scene hierarchy must keep these exact
	/// child names.
	/// </summary>
	private Transform m_CacheTrans;
	private GameObject m_NoticeGroup;
	private GameObject m_SelectGroup;
	private GameObject m_MailAdvancedGroup;
	private GameObject m_QuestionGroup;
	private GameObject m_GoogleAccountGroup;

	[SerializeField]
	private GameObject m_ChangePasword;
	[SerializeField]
	private GameObject m_ChangeSecret;
	[SerializeField]
	private GameObject m_GoogleAccountSetPassword;
	[SerializeField]
	private GameObject m_MailChangeSelect;
	[SerializeField]
	private GameObject m_GoogleAccount;
	[SerializeField]
	private GameObject m_GoogleChangePasword;
	/// <summary>
	/// Not serialized because Awake finds it under GroupAdvancedMail. Its text being non-empty
	/// counts as "question chosen" during registration, and it also supplies the TextWordWrapper
	/// for both question labels.
	/// </summary>
	private TextMesh m_QuestionText;
	[SerializeField]
	private TextMesh m_QuestionChangeText;
	[SerializeField]
	private TextMesh m_MailMessage;
	[SerializeField]
	private TextMesh m_GoogleMessage;

	private EX2D_Select m_SelectGoogleAccount;
	
	/// <summary>
	/// Input buffers are written only by successful Keyboard callbacks. m_Mail and m_Answer start
	/// as null until a form reset sets them empty, and the IsNullOrEmpty checks in the Submit
	/// methods treat null and empty the same way.
	/// </summary>
	private string m_Password = string.Empty;
	private string m_Password2 = string.Empty;
	private string m_CurrentPassword = string.Empty;
	private string m_Mail;
	private string m_Answer;

	/// <summary>
	/// Holds the question number 1 to 4, parsed from the ButtonQuestionN names. Opening a form
	/// resets it to 1, and registration rejects 0.
	/// </summary>
	private int m_Question = 1;
	/// <summary>
	/// Sent as the "type" parameter of the Google password request. It is set to "change" or
	/// "first" from the cached isSetGooglePassword flag just before sending.
	/// </summary>
	private string m_Type = "first";

	[SerializeField]
	private GoogleAccountsModel m_GoogleAccounts;
	/// <summary>
	/// -1 means no Google account is picked. Only the select widget callback sets it to a list
	/// index.
	/// </summary>
	private int m_GoogleAccountIndex = -1;

	/// <summary>
	/// Toggled once in Awake by the platform flag. Null entries are skipped.
	/// </summary>
	[SerializeField]
	private List<GameObject> m_AndroidList = new List<GameObject>();
	[SerializeField]
	private List<GameObject> m_IOSList = new List<GameObject>();

	public static readonly int MAILADDRESS_MAX_LEN = 256;

	public static readonly int PASSWORD_MIN_LEN = 6;

	public static readonly int PASSWORD_MAX_LEN = 32;

	/// <summary>
	/// Used both as the select widget text limit and as the display limit for the registered mail
	/// address. A 30-character address is shown as its first 24 characters plus "…".
	/// </summary>
	public static readonly int TEXT_MAX_LEN = 25;

	/// <summary>
	/// GOOGLE_PASSWORD covers both the set-password and the change-password Google panels. DIALOG
	/// is set while a completion dialog is open, so escaping from it rebuilds the registered view.
	/// </summary>
	public enum STATE
	{
		NONE = 0,
		NOTICE = 1,
		SELECT_TYPE = 2,
		MAIL = 3,
		SELECT_QUESTION = 4,
		GOOGLE = 5,
		GOOGLE_PASSWORD = 6,
		ALREADY_ADVANCED_MAIL = 7,
		ALREADY_ADVANCED_GOOGLE = 8,
		CHANGE_PASSWORD = 9,
		CHANGE_SECRET = 10,
		DIALOG = 11,
		MAX = 12,
	}

	/// <summary>
	/// Caches the child groups and widgets by path, then fills the Google account picker. Every
	/// later transition depends on these references.
	/// </summary>
	public void Awake()
	{
		m_CacheTrans = transform;
		m_NoticeGroup = m_CacheTrans.FindChild("GroupNotice").gameObject;
		m_SelectGroup = m_CacheTrans.FindChild("GroupAdvancedSelect").gameObject;
		m_MailAdvancedGroup = m_CacheTrans.FindChild("GroupAdvancedMail").gameObject;
		m_QuestionGroup = m_CacheTrans.FindChild("GroupQuestionSelect").gameObject;
		m_GoogleAccountGroup = m_CacheTrans.FindChild("GroupGoogleAccountSelect").gameObject;

		m_SelectGoogleAccount = m_GoogleAccountGroup.transform.FindChild("ButtonSelectGoogleAccount").GetComponent<EX2D_Select>();
		m_QuestionText = m_CacheTrans.FindChild("GroupAdvancedMail/InputQuestion/Text").GetComponent<TextMesh>();

		// Can be null. In that case the picker is never set up and m_GoogleAccountIndex stays -1,
		// so SubmitGoogleAccountRegister returns before it indexes the list.
		m_GoogleAccounts = NetworkNative.getGoogleAccounts();

		if (m_GoogleAccounts != null) {
			// Names keep the list order, so the index the select callback reports indexes
			// googleAccounts directly.
			List<string> googlAccountNames = m_GoogleAccounts.googleAccounts.Select(c => c.name).ToList();
			m_SelectGoogleAccount.Setup(
				GameString.GetString(Message.Common_msg.ADVANCED_REGISTER_GOOGLE), 
				googlAccountNames, 
				(int index, string name) => {
					m_GoogleAccountIndex = index;
				}, null, TEXT_MAX_LEN);
		}
		// Runs whether or not accounts were found, so no account starts out selected.
		m_GoogleAccountIndex = -1;

		// The flag is fixed to true, so objects in m_AndroidList are shown and objects in
		// m_IOSList are hidden.
		bool isAndroid = true;

		m_AndroidList.ForEach(o => {
			if(o != null) {
				o.SetActive(isAndroid);
			}
		});
		m_IOSList.ForEach(o => {
			if(o != null) {
				o.SetActive(!isAndroid);
			}
		});
	}

	protected override void LoadAPIData()
	{
		base.LoadAPIData();

		// Hides the title after the base loading has run.
		HideTitle();
	}

	protected override void OnLoadedData()
	{
		// The footer routes its back action to OnEscape and its home action to ShowHome.
		GUIManager.OpenFooter(this
			, OnEscape
			, () => {
				ShowHome(null);
			}
		);

		bool isAdvancedUser = false;
		bool isAdvancedUserGoogle = false;

		// Blocks input until the cached extension arrives, and the callback turns input back on.
		// Either advanced flag marks the user settings as advanced and opens the registered view;
		// otherwise the notice screen opens.
		ControllerEnabled = false;
		Singleton<LocalCacheManager>.I.MyExt.get((UserMyExtModel ext) => {
			isAdvancedUser = ext.myExt.isAdvancedUser;
			isAdvancedUserGoogle = ext.myExt.isAdvancedUserGoogle;
			ControllerEnabled = true;

			if(isAdvancedUser || isAdvancedUserGoogle) {
				Singleton<UserSettings>.I.IsAdvanced = true;
				ToAlreadyAdvanced();
			} else {
				ToNotice();
			}
		});
	}

	#region override
	public override void Close(string animationName)
	{
		base.Close(animationName);
	}
	#endregion

	/// <summary>
	/// Stores the chosen id and shows the localized question on the registration form. For example,
	/// id 3 reads key ADVANCED_SECRET_Q3. A non-empty label later satisfies the question check in
	/// SubmitAdvancedUserRegister.
	/// </summary>
	public void SetAnswer(int questionId)
	{
		m_Question = questionId;
		TextWordWrapper wrapper = m_QuestionText.GetComponent<TextWordWrapper>();
		m_QuestionText.text = wrapper.WrapText(GameString.GetString("ADVANCED_SECRET_Q" + questionId));
	}

	/// <summary>
	/// Works like SetAnswer but writes to the change-secret label. The wrapper still comes from
	/// m_QuestionText.
	/// </summary>
	public void SetChangeAnswer(int questionId)
	{
		m_Question = questionId;
		TextWordWrapper wrapper = m_QuestionText.GetComponent<TextWordWrapper>();
		m_QuestionChangeText.text = wrapper.WrapText(GameString.GetString("ADVANCED_SECRET_Q" + questionId));
	}

	/// <summary>
	/// Only the notice, mail and Google screens act on OK. The change panels submit through their
	/// own named buttons in OnButtonPressed.
	/// </summary>
	private void OnPressedButtonOK()
	{
		switch (m_state) {
		case STATE.NOTICE:
			ToSelect();
			break;
		case STATE.MAIL:
			SubmitAdvancedUserRegister();
			break;
		case STATE.GOOGLE:
			SubmitGoogleAccountRegister();
			break;
		default:
			break;
		}
	}
	private void OnPressedButtonCancel()
	{
		OnEscape();
	}

	/// <summary>
	/// Returns without a dialog when no account is picked, and otherwise posts the picked entry's
	/// name and key.
	/// </summary>
	private void SubmitGoogleAccountRegister()
	{
		if(m_GoogleAccountIndex == -1) {
			return;
		}
		string account = m_GoogleAccounts.googleAccounts[m_GoogleAccountIndex].name;
		string accountKey = m_GoogleAccounts.googleAccounts[m_GoogleAccountIndex].key;

		Debug.Log("GoogleAccount:" + account);

		Singleton<HTTPRequest2>.I.RequestAPI<ResponseModel>(
			"/register/creategoogleaccount",
			HTTP.MakePostParams2(
				"account", account,
				"accountKey", accountKey
			),
			(ResponseModel responce) => {
				OperateRegisterResponse(responce, ShowCompleteGoogleAdvancedOKDialog);
			});
	}

	/// <summary>
	/// Checks the fields in a fixed order: mail, password, confirmation, equality, question,
	/// answer, then mail format. The first failure shows its own error and stops the request.
	/// </summary>
	private void SubmitAdvancedUserRegister()
	{
		if( string.IsNullOrEmpty( m_Mail ) )
		{
			Dialog.ErrorDialog( Message.error_msg.ERR_REGISTER_SLINGSHOT_ACCOUNT_NOT_INPUT_EMAIL, null );
			return;
		}
		if( string.IsNullOrEmpty( m_Password ) )
		{
			Dialog.ErrorDialog( Message.error_msg.ERR_ADVANCED_GOOGLE_ACCOUNT_NON_PASSWORD, null );
			return;
		}
		if( string.IsNullOrEmpty( m_Password2 ) )
		{
			Dialog.ErrorDialog( Message.error_msg.ERR_ADVANCED_ACCOUNT_NON_PASSWORD_CONFIRM, null );
			return;
		}
		if( m_Password != m_Password2 )
		{
			Dialog.ErrorDialog( Message.error_msg.ERR_ADVANCED_ACCOUNT__PASSWORD_CONFIRM_DIFFERENT, null );
			return;
		}
		if( string.IsNullOrEmpty( m_QuestionText.text ) || m_Question == 0 )
		{
			Dialog.ErrorDialog( Message.error_msg.ERR_ADVANCED_CHANGE_SECRET_QUESTION_NOT_SELECTED, null );
			return;
		}
		if( string.IsNullOrEmpty( m_Answer) )
		{
			Dialog.ErrorDialog( Message.error_msg.ERR_ADVANCED_CHANGE_SECRET_QUESTION_NOT_INPUTED_SECRET_ANSWER, null );
			return;
		}else{

			// Repeats the format rule used at input. '@' must be present and must not be the last
			// character, and '¥' must not appear. "a@" fails because the index 1 equals length −
			// 1, while "a@b" passes.
			int atMarkIndex = m_Mail.IndexOf ('@');
			int wonggameMarkIndex = m_Mail.IndexOf('¥');

			// メールアドレスに「@」マークがない場合はエラー
			// メールアドレスの最後（@の後ろ）に文字がない場合はエラー
			// メールアドレスに「¥」マークが混入しているのはエラー
			if (atMarkIndex < 0 || atMarkIndex == (m_Mail.Length - 1) || 0 <= wonggameMarkIndex) {
				Dialog.Open ("ScaleIn", GameString.GetString (Message.Common_msg.ADVANCED_ERROR_MAIL), EX2D_DialogType.OK, (EX2D_DialogButtonType type) => {
				}, null);
				return;
			}
		}

		// The confirmation is sent along with the password, and the question id is sent as its
		// decimal string.
		Singleton<HTTPRequest2>.I.RequestAPI<ResponseModel>(
			"/register/createslingshotaccount",
			HTTP.MakePostParams2(
				"email", m_Mail, 
				"password", m_Password,
				"confirmPassword", m_Password2,
				"secretQuestionType", m_Question.ToString(),
				"secretQuestionAnswer", m_Answer
			),
			(ResponseModel responce) => {
				OperateRegisterResponse(responce, ShowCompleteAdvancedOKDialog);
			});
	}

	/// <summary>
	/// Requires a non-empty new password, a matching confirmation and the current password, in that
	/// order. An empty confirmation fails the equality check.
	/// </summary>
	private void SubmitMailChangePassword()
	{
		if( string.IsNullOrEmpty( m_Password ) )
		{
			Dialog.ErrorDialog( Message.error_msg.ERR_ADVANCED_ACCOUNT_NON_PASSWORD_CONFIRM, null );
			return;
		}
		if( m_Password != m_Password2 )
		{
			Dialog.ErrorDialog( Message.error_msg.ERR_ADVANCED_ACCOUNT__PASSWORD_CONFIRM_DIFFERENT, null );
			return;
		}
		if( string.IsNullOrEmpty( m_CurrentPassword) )
		{
			Dialog.ErrorDialog( Message.error_msg.ERR_ADVANCED_CHANGE_PASSWORD_NON_CURRENT_PASSWORD, null );
			return;
		}
		
		Singleton<HTTPRequest2>.I.RequestAPI<ResponseModel>(
			"/advanced/changepassword",
			HTTP.MakePostParams2(
				"currentPassword", m_CurrentPassword,
				"newPassword", m_Password,
				"newPasswordConfirm", m_Password2
			),
			(ResponseModel responce) => {
				OperateRegisterResponse(responce, ShowCompleteChangeOKDialog);
			});
	}

	/// <summary>
	/// Sends m_Question and m_Answer with no local checks. ChangeSecretButton resets them to 1 and
	/// empty.
	/// </summary>
	private void SubmitMailChangeSecret()
	{
		Singleton<HTTPRequest2>.I.RequestAPI<ResponseModel>(
			"/advanced/changesecretquestion",
			HTTP.MakePostParams2(
				"secretQuestionType", m_Question.ToString(),
				"secretQuestionAnswer", m_Answer
			),
			(ResponseModel responce) => {
				OperateRegisterResponse(responce, ShowCompleteChangeOKDialog);
			});
	}

	private void SubmitGoogleChangePassword()
	{
		if( string.IsNullOrEmpty( m_Password ) )
		{
			Dialog.ErrorDialog( Message.error_msg.ERR_ADVANCED_ACCOUNT_NON_PASSWORD_CONFIRM, null );
			return;
		}
		if( m_Password != m_Password2 )
		{
			Dialog.ErrorDialog( Message.error_msg.ERR_ADVANCED_ACCOUNT__PASSWORD_CONFIRM_DIFFERENT, null );
			return;
		}
		// The flag changes only if the cache callback has run before the check below; otherwise it
		// stays false.
		bool isSetGooglePassword = false;
		Singleton<LocalCacheManager>.I.MyExt.get((UserMyExtModel ext) => {
			isSetGooglePassword = ext.myExt.isSetGooglePassword;
		});
		// The current password is required only when a Google password already exists, and the
		// same flag picks "change" or "first" for m_Type.
		if (isSetGooglePassword && string.IsNullOrEmpty( m_CurrentPassword ))
		{
			Dialog.ErrorDialog( Message.error_msg.ERR_ADVANCED_CHANGE_PASSWORD_NON_CURRENT_PASSWORD, null );
			return;
		}
		if(isSetGooglePassword) {
			m_Type = "change";
		}
		else {
			m_Type = "first";
		}

		Singleton<HTTPRequest2>.I.RequestAPI<ResponseModel>(
			"/advanced/setgooglepassword",
			HTTP.MakePostParams2(
				"type", m_Type,
				"currentPassword", m_CurrentPassword,
				"newPassword", m_Password,
				"newPasswordConfirm", m_Password2
			),
			(ResponseModel responce) => {
				OperateRegisterResponse(responce, ShowCompleteGoogleChangeOKDialog);
			});
	}

	#region 表示

	/// <summary>
	/// Sets DIALOG so that OnEscape, called after OK, takes the DIALOG branch and rebuilds the
	/// registered view from the cache that OperateRegisterResponse has already updated.
	/// </summary>
	private void ShowCompleteAdvancedOKDialog()
	{
		m_state = STATE.DIALOG;
		Dialog.Open("ScaleIn", GameString.GetString(Message.Common_msg.ADVANCED_OK), EX2D_DialogType.OK, (EX2D_DialogButtonType button) => {
			if( button == EX2D_DialogButtonType.OK )
			{
				Singleton<UserSettings>.I.IsAdvanced = true;
				OnEscape();
			}
		});
	}

	private void ShowCompleteGoogleAdvancedOKDialog()
	{
		m_state = STATE.DIALOG;
		Dialog.Open("ScaleIn", GameString.GetString(Message.Common_msg.ADVANCED_OK), EX2D_DialogType.OK, (EX2D_DialogButtonType button) => {
			if( button == EX2D_DialogButtonType.OK )
			{
				Singleton<UserSettings>.I.IsAdvanced = true;
				OnEscape();
			}
		});
	}

	/// <summary>
	/// Change dialogs leave IsAdvanced untouched, because they are reached only from the registered
	/// view.
	/// </summary>
	private void ShowCompleteChangeOKDialog()
	{
		m_state = STATE.DIALOG;
		Dialog.Open("ScaleIn", GameString.GetString(Message.Common_msg.SAFETY_SUB), EX2D_DialogType.OK, (EX2D_DialogButtonType button) => {
			if( button == EX2D_DialogButtonType.OK )
			{
				OnEscape();
			}
		});
	}

	private void ShowCompleteGoogleChangeOKDialog()
	{
		m_state = STATE.DIALOG;
		Dialog.Open("ScaleIn", GameString.GetString(Message.Common_msg.SAFETY_SUB), EX2D_DialogType.OK, (EX2D_DialogButtonType button) => {
			if( button == EX2D_DialogButtonType.OK )
			{
				OnEscape();
			}
		});
	}

	#endregion

	#region 演出

	/// <summary>
	/// Hides all eleven panels. Every transition calls this first, so at most one panel remains
	/// visible afterwards.
	/// </summary>
	private void PreStateChange() {
		m_NoticeGroup.SetActive(false);
		m_SelectGroup.SetActive(false);
		m_MailAdvancedGroup.SetActive(false);
		m_QuestionGroup.SetActive(false);
		m_GoogleAccountGroup.SetActive(false);

		m_GoogleAccount.SetActive(false);
		m_GoogleAccountSetPassword.SetActive(false);
		m_GoogleChangePasword.SetActive(false);
		m_MailChangeSelect.SetActive(false);

		m_ChangePasword.SetActive(false);
		m_ChangeSecret.SetActive(false);
	}

	/// <summary>
	/// The mail registration wins when both flags are set. When neither is set, every panel stays
	/// hidden and m_state is left unchanged.
	/// </summary>
	private void ToAlreadyAdvanced() {
		PreStateChange();

		GUIManager.SetFooterKey("AdvancedRegistered");

		bool isAdvancedMail = false;
		bool isAdvancedGoogle = false;
		string advancedUserMail = string.Empty;
		// These locals reflect the cache only if the callback runs before the checks below.
		Singleton<LocalCacheManager>.I.MyExt.get((UserMyExtModel ext) => {
			isAdvancedMail = ext.myExt.isAdvancedUser;
			isAdvancedGoogle = ext.myExt.isAdvancedUserGoogle;
			advancedUserMail = ext.myExt.advancedUserMail;
		});

		if(isAdvancedMail) {
			string message = "<size=16>";
			// Keeps TEXT_MAX_LEN − 1 characters and adds "…". A 26-character address shows 24
			// characters plus the ellipsis.
			if( advancedUserMail.Length > TEXT_MAX_LEN )
			{
				message += advancedUserMail.Substring( 0, TEXT_MAX_LEN-1);
				message += "…";
			}else{
				message += advancedUserMail;
			}
			message += "</size>";

			m_MailMessage.text = string.Format(GameString.GetString(Message.Common_msg.ADVANCED_ALREADY_SLINGSHOT), message);
			m_state = STATE.ALREADY_ADVANCED_MAIL;

			m_MailChangeSelect.SetActive(true);
		}
		else if(isAdvancedGoogle) {
			string message = "<size=16>";
			if( advancedUserMail.Length > TEXT_MAX_LEN )
			{
				message += advancedUserMail.Substring( 0, TEXT_MAX_LEN-1);
				message += "…";
			}else{
				message += advancedUserMail;
			}
			message += "</size>";

			m_GoogleMessage.text = string.Format(GameString.GetString(Message.Common_msg.ADVANCED_ALREADY_GOOGLE), message);
			m_state = STATE.ALREADY_ADVANCED_GOOGLE;

			m_GoogleAccount.SetActive(true);
		}
	}

	private void ToNotice() {
		PreStateChange();

		GUIManager.SetFooterKey("AdvancedUnregistered");
		m_state = STATE.NOTICE;
		m_NoticeGroup.SetActive(true);
	}

	private void ToSelect() {
		PreStateChange();
		m_state = STATE.SELECT_TYPE;
		m_SelectGroup.SetActive(true);
	}

	private void ToMailAccount() {
		PreStateChange();
		m_state = STATE.MAIL;
		m_MailAdvancedGroup.SetActive(true);
	}

	private void ToMailAccountChange() {
		PreStateChange();
		// Entered after a question is picked by an already-registered mail user, and it returns to
		// the change-secret panel.
		m_state = STATE.CHANGE_SECRET;
		m_ChangeSecret.SetActive(true);
	}

	private void ToSelectQuestionAnswer() {
		PreStateChange();
		m_state = STATE.SELECT_QUESTION;
		m_QuestionGroup.SetActive(true);
	}

	private void ToGoogleAccount() {
		PreStateChange();
		m_state = STATE.GOOGLE;
		m_GoogleAccountGroup.SetActive(true);
	}
	
	#endregion

	/// <summary>
	/// Moves back one screen. The notice and registered screens close this panel and reopen the
	/// config menu, the mail and Google forms return to type selection, and type selection returns
	/// to the notice.
	/// </summary>
	public override void OnEscape()
	{
		base.OnEscape();

		Debug.Log("m_state : " + m_state);
		switch (m_state) {
		case STATE.NOTICE:
			ClosePanel("None");
			GUIManager.GetMenu<Menu_Config>().OpenPanel();
			break;
		case STATE.MAIL:
			// The To* call that follows sets the same state again.
			m_state = STATE.SELECT_TYPE;
			ToSelect();
			break;
		case STATE.GOOGLE:
			m_state = STATE.SELECT_TYPE;
			ToSelect();
			break;
		case STATE.SELECT_TYPE:
			m_state = STATE.NOTICE;
			ToNotice();
			break;
		// The question list always returns to the mail registration form, even when it was opened
		// from the change-secret panel.
		case STATE.SELECT_QUESTION:
			m_state = STATE.MAIL;
			ToMailAccount();
			break;
		case STATE.GOOGLE_PASSWORD:
			// Shows the Google registered panel again without rebuilding m_GoogleMessage, so that
			// panel keeps the text written by the last ToAlreadyAdvanced call.
			PreStateChange();
			m_state = STATE.ALREADY_ADVANCED_GOOGLE;
			m_GoogleAccount.SetActive(true);
			break;
		case STATE.ALREADY_ADVANCED_MAIL:
			ClosePanel("None");
			GUIManager.GetMenu<Menu_Config>().OpenPanel();
			break;
		case STATE.ALREADY_ADVANCED_GOOGLE:
			ClosePanel("None");
			GUIManager.GetMenu<Menu_Config>().OpenPanel();
			break;
		case STATE.CHANGE_PASSWORD:
			PreStateChange();
			string advancedUserMail = string.Empty;
			Singleton<LocalCacheManager>.I.MyExt.get((UserMyExtModel ext) => {
				advancedUserMail = ext.myExt.advancedUserMail;
			});
			// Rebuilds the mail registered message with TrimmingText, which truncates the same way
			// as ToAlreadyAdvanced.
			m_MailMessage.text = string.Format(GameString.GetString(Message.Common_msg.ADVANCED_ALREADY_SLINGSHOT), "<size=16>" + TrimmingText(advancedUserMail, TEXT_MAX_LEN) + "</size>");
			m_state = STATE.ALREADY_ADVANCED_MAIL;
			m_MailChangeSelect.SetActive(true);
			break;
		case STATE.CHANGE_SECRET:
			PreStateChange();
			advancedUserMail = string.Empty;
			Singleton<LocalCacheManager>.I.MyExt.get((UserMyExtModel ext) => {
				advancedUserMail = ext.myExt.advancedUserMail;
			});
			m_MailMessage.text = string.Format(GameString.GetString(Message.Common_msg.ADVANCED_ALREADY_SLINGSHOT), "<size=16>" + TrimmingText(advancedUserMail, TEXT_MAX_LEN) + "</size>");
			m_state = STATE.ALREADY_ADVANCED_MAIL;
			m_MailChangeSelect.SetActive(true);
			break;
		// ToAlreadyAdvanced calls PreStateChange itself, so the panels are hidden twice here.
		case STATE.DIALOG:
			PreStateChange();
			ToAlreadyAdvanced();
			break;
		}
	}

	#region オーバーライド
	/// <summary>
	/// Dispatches on the GameObject name, so renaming a button in the scene breaks its case.
	/// </summary>
	public override void OnButtonPressed(EX2D_Button iButton) {
		Debug.Log (iButton.name);
		switch( iButton.name )
		{
		case "ButtonOK":
			OnPressedButtonOK();
			break;
		case "ButtonCancel":
			OnPressedButtonCancel();
			break;
		case "ButtonMailAccount":
			{
				ToMailAccount();
				// Starts a blank registration form. m_Question becomes 1 but the label is emptied,
				// so the user must still pick a question before submitting.
				m_Mail = string.Empty;
				m_Password = string.Empty;
				m_Password2 = string.Empty;
				m_Question = 1;
				m_Answer = string.Empty;
				m_QuestionText.text = string.Empty;
				ClearInputFieldInChildren(m_MailAdvancedGroup);
			}
			break;
		case "ButtonGoogleAccount":
			{
				ToGoogleAccount();
			}
			break;
		case "ButtonSelectGoogleAccount":
			{
				m_SelectGoogleAccount.SelectStart(iButton);
			}
			break;
		case "InputQuestion":
			{
				ToSelectQuestionAnswer();
			}
			break;
		case "ButtonQuestion1":
		case "ButtonQuestion2":
		case "ButtonQuestion3":
		case "ButtonQuestion4":
			// The cached isAdvancedUser flag decides whether the picked question goes to the
			// change-secret panel or to the registration form.
			bool isAdvancedMail = false;
			Singleton<LocalCacheManager>.I.MyExt.get((UserMyExtModel ext) => {
				isAdvancedMail = ext.myExt.isAdvancedUser;
			});

			// Takes the number from the name, so "ButtonQuestion3" gives 3.
			int questionId = int.Parse(iButton.name.Replace("ButtonQuestion", ""));
			if(isAdvancedMail) {
				SetChangeAnswer(questionId);
				ToMailAccountChange();
			} else {
				SetAnswer(questionId);
				ToMailAccount();
			}
			break;
		case "InputMail":
			{
				// Rejected input clears the keyboard and leaves any earlier m_Mail value in place.
				// Lengths above 256 are refused before the format check.
				Keyboard keyboard = iButton.GetComponent<Keyboard>();
				keyboard.Open( (Keyboard.RESULT result, string _text) =>
				{
					if( result == Keyboard.RESULT.SUCCESS )
					{
						int textLen = _text.Length;
						int atMarkIndex = _text.IndexOf ('@');
						int wonggameMarkIndex = _text.IndexOf('¥');
						if( textLen == 0)
						{
							//入力されていない場合
							Dialog.ErrorDialog( Message.error_msg.ERR_REGISTER_SLINGSHOT_ACCOUNT_NOT_INPUT_EMAIL, null );
							keyboard.Clear();
						}else if( textLen > MAILADDRESS_MAX_LEN )
						{
							//長すぎる場合
							Dialog.ErrorDialog( Message.error_msg.ERR_REGISTER_SLINGSHOT_ACCOUNT_TOO_LONG_EMAIL, null );
							keyboard.Clear();
						} else if(atMarkIndex < 0 || atMarkIndex == (textLen - 1) || 0 <= wonggameMarkIndex)
						{
							// メールアドレスに「@」マークがない場合はエラー
							// メールアドレスの最後（@の後ろ）に文字がない場合はエラー
							// メールアドレスに「¥」マークが混入しているのはエラー
							Dialog.Open ("ScaleIn", GameString.GetString (Message.Common_msg.ADVANCED_ERROR_MAIL), EX2D_DialogType.OK, (EX2D_DialogButtonType type) => {
							}, null);
							keyboard.Clear();
						} else
						{
							m_Mail = _text;
						}
					}
				});
			}
			break;
		case "InputPassword":
			{
				Keyboard keyboard = iButton.GetComponent<Keyboard>();
				keyboard.Open( (Keyboard.RESULT result, string _text) =>
				{
					if( result == Keyboard.RESULT.SUCCESS )
					{
						int textLen = _text.Length;
						// Accepts 6 to 32 characters inclusive. Five characters are refused, and
						// over-long input shows the same too-short message.
						if( textLen < PASSWORD_MIN_LEN || textLen > PASSWORD_MAX_LEN )
						{
							Dialog.ErrorDialog( Message.error_msg.ERR_REGISTER_SLINGSHOT_ACCOUNT_TOO_SHORT_PASSWORD, null );
							keyboard.Clear();
						}else{
							m_Password = _text;
						}
					}
				});
			}
			break;
		case "InputPassword2":
			{
				Keyboard keyboard = iButton.GetComponent<Keyboard>();
				keyboard.Open( (Keyboard.RESULT result, string _text) =>
				{
					if( result == Keyboard.RESULT.SUCCESS )
					{
						int textLen = _text.Length;
						if( textLen < PASSWORD_MIN_LEN || textLen > PASSWORD_MAX_LEN )
						{
							Dialog.ErrorDialog( Message.error_msg.ERR_REGISTER_SLINGSHOT_ACCOUNT_TOO_SHORT_PASSWORD, null );
							keyboard.Clear();
						}else if( _text != m_Password )
						{
							Dialog.ErrorDialog( Message.error_msg.ERR_ADVANCED_ACCOUNT__PASSWORD_CONFIRM_DIFFERENT, null );
							keyboard.Clear();
						}
						else{
							m_Password2 = _text;
						}
					}
				});
			}
			break;
		case "InputCurrentPassword":
			{
				Keyboard keyboard = iButton.GetComponent<Keyboard>();
				keyboard.Open( (Keyboard.RESULT result, string _text) =>
				{
					if( result == Keyboard.RESULT.SUCCESS )
					{
						int textLen = _text.Length;
						if( textLen < PASSWORD_MIN_LEN || textLen > PASSWORD_MAX_LEN )
						{
							Dialog.ErrorDialog( Message.error_msg.ERR_REGISTER_SLINGSHOT_ACCOUNT_TOO_SHORT_PASSWORD, null );
							keyboard.Clear();
						}else{
							m_CurrentPassword = _text;
						}
					}
				});
			}
			break;
		case "InputQuestionAnswer":
			{
				Keyboard keyboard = iButton.GetComponent<Keyboard>();
				keyboard.Open( (Keyboard.RESULT result, string _text) =>
				{
					if( result == Keyboard.RESULT.SUCCESS )
					{
						int textLen = _text.Length;
						// An empty answer is refused, and any earlier answer is kept.
						if( textLen == 0)
						{
							//入力されていない場合
							Dialog.ErrorDialog( Message.error_msg.ERR_ADVANCED_CHANGE_SECRET_QUESTION_NOT_INPUTED_SECRET_ANSWER, null );
							keyboard.Clear();
						}else{
							m_Answer = _text;
						}
					}
				});
			}
			break;
		// Opens the mail change-password panel with all three password buffers and its keyboards
		// cleared.
		case "ChangePasswordButton":
			PreStateChange();
			m_state = STATE.CHANGE_PASSWORD;
			m_ChangePasword.SetActive(true);
			m_CurrentPassword = string.Empty;
			m_Password = string.Empty;
			m_Password2 = string.Empty;
			ClearInputFieldInChildren(m_ChangePasword);
			break;
		// Opens the change-secret panel with the question reset to 1 and the answer and label
		// cleared.
		case "ChangeSecretButton":
			PreStateChange();
			m_state = STATE.CHANGE_SECRET;
			m_ChangeSecret.SetActive(true);
			m_Question = 1;
			m_Answer = string.Empty;
			m_QuestionChangeText.text = string.Empty;
			ClearInputFieldInChildren(m_ChangeSecret);
			break;
		case "MailChangePasswordButton":
			SubmitMailChangePassword();
			break;
		case "MailChangeSecretButton":
			SubmitMailChangeSecret();
			break;
		case "GoogleChangePasswordButton":
			PreStateChange();
			m_state = STATE.GOOGLE_PASSWORD;
			// Both panels use GOOGLE_PASSWORD. The cached flag picks the change panel, which needs
			// the current password, or the first-time set panel, which does not clear
			// m_CurrentPassword.
			bool isSetGooglePassword = false;
			Singleton<LocalCacheManager>.I.MyExt.get((UserMyExtModel ext) => {
				isSetGooglePassword = ext.myExt.isSetGooglePassword;
			});
			if(isSetGooglePassword) {
				m_GoogleChangePasword.SetActive(true);
				m_CurrentPassword = string.Empty;
				m_Password = string.Empty;
				m_Password2 = string.Empty;
				ClearInputFieldInChildren(m_GoogleChangePasword);
			}
			else{
				m_GoogleAccountSetPassword.SetActive(true);
				m_Password = string.Empty;
				m_Password2 = string.Empty;
				ClearInputFieldInChildren(m_GoogleAccountSetPassword);
			}
			break;
		case "GoogleChangePasswordExecButton":
			SubmitGoogleChangePassword();
			break;
			
		}

		// Sits outside the switch, so it runs after any case and forwards picker rows to the
		// select widget.
		if(iButton.name.StartsWith("SelectItem")) {
			m_SelectGoogleAccount.SelectItem(iButton);
		}

	}
	#endregion

	/// <summary>
	/// A null response does nothing. On OK, the cache is updated from response.myExt before
	/// onSuccess runs, so the dialogs and ToAlreadyAdvanced see the new flags. The cache is updated
	/// only when onSuccess is non-null.
	/// </summary>
	private void OperateRegisterResponse(ResponseModel response, Action onSuccess)
	{
		if (response == null) {
			return;
		}

		ErrorCode errorCode = response.GetErrorCode();
		if (errorCode != ErrorCode.OK) {
		} else { 
			if (onSuccess != null) {
				if (response.myExt != null) {
					Singleton<LocalCacheManager>.I.MyExt.Update(new UserMyExtModel(response.myExt));
				}
				onSuccess();
			}
			return;
		}
		
		// Shows the server error, and ERR_UNKNOWN sends the user back to the title.
		Dialog.ErrorDialog(response, (ErrorCode _errorCode) => {
			if (_errorCode == ErrorCode.ERR_UNKNOWN) {
				ReturnTitle();
			}
		});
	}

	/// <summary>
	/// A null text is returned as null, which string concatenation treats as empty. With max 25, a
	/// 26-character text gives 24 characters plus "…". max must be at least 1.
	/// </summary>
	private string TrimmingText(string text, int max) {
		string res = string.Empty;
		if( text != null && text.Length > max)
		{
			res = text.Substring(0, max-1);
			res += "…";
		}else {
			res = text;
		}
		return res;
	}

	/// <summary>
	/// Clears every Keyboard under obj, including inactive ones are not collected; a null obj is
	/// ignored.
	/// </summary>
	private void ClearInputFieldInChildren(GameObject obj)
	{
		if ( obj == null )
		{
			return;
		}
		Keyboard[] keyboards = obj.GetComponentsInChildren<Keyboard>();
		foreach(var keyboard in keyboards)
		{
			keyboard.Clear();
		}
	}

}
