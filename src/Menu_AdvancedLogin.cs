/*
 * Runs an account hand-over screen with three paths: mail and password, a Google account found on
 * the device, or a forgotten-password form that becomes a pre-filled support mail. m_State decides
 * which UI group is visible and what the OK and Cancel buttons do, and in code only SwitchGroup
 * changes it. OnButtonPressed routes buttons by their GameObject name. Forget-form input is kept
 * in m_InputedSendData, which the portrait and landscape windows share, so it survives rotation. A
 * successful register call opens a dialog whose OK runs Login; Login opens the home menu on
 * success and the opening menu otherwise.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Menu_AdvancedLogin : EX2D_GUIController
{
	/// <summary>
	/// SwitchGroup shows a group only for SELECT_TYPE, MAIL, FORGET and GOOGLE. NONE, NOTICE,
	/// GOOGLE_PASSWORD and MAX leave every group hidden.
	/// </summary>
	public enum STATE : int
	{
		NONE = 0,
		NOTICE,			// 引き継ぎについて
		SELECT_TYPE,	// アカウント種別選択
		MAIL,			// メールアドレス
		GOOGLE,			// Googleアカウント
        GOOGLE_PASSWORD,// GoogleアカウントからIOSで引き継ぐ場合はパスワードが必要
		FORGET,			// パスワード忘れた
		MAX,
	}

	#region SELECTOR ORIGINAL

	[System.Serializable]
	public class ForgetSend
	{
		public string kind;
		public string name;
		public string level;
		public string mail;
		public string domain;
		public string question;
		public string answer;

		public int kindIdx;
		public int domainIdx;
		public int questionIdx;

		/// <summary>
		/// Starts every string empty and every index at -1. The rest of the class reads -1 as
		/// nothing selected yet, and an empty string as not filled in.
		/// </summary>
		private ForgetSend()
		{
			// メンバ変数確認用にコンストラクタもPrivateとして定義しておく
			kind = string.Empty;
			name = string.Empty;
			level = string.Empty;
			mail = string.Empty;
			domain = string.Empty;
			question = string.Empty;
			answer = string.Empty;
            kindIdx = -1;
            domainIdx = -1;
            questionIdx = -1;
		}
	}
	#endregion

	#region Field

    /// <summary>
    /// Sets the label length limit for the Google account selector. The mail-field trimming
    /// elsewhere uses Menu_Advanced.TEXT_MAX_LEN instead.
    /// </summary>
    public static readonly int TEXT_MAX_LEN = 25;

    [SerializeField]
	STATE m_state;
	Transform m_CacheTrans;
	[SerializeField]
	GameObject m_SelectGroup;
	[SerializeField]
	GameObject m_MailAdvancedGroup;
	[SerializeField]
	GameObject m_GoogleAccountGroup;
    [SerializeField]
    GameObject m_GoogleAccountGroupIos;
	[SerializeField]
	GameObject m_ForgetGroup;

	EX2D_Select m_SelectGoogleAccount;

	/// <summary>
	/// Holds the index into m_GoogleAccounts.googleAccounts chosen in the selector, or -1 for none.
	/// Awake and ToSelect both reset it, so each visit to the Google path starts unselected.
	/// </summary>
	int m_GoogleAccountIndex = -1;

    [SerializeField]
    GoogleAccountsModel m_GoogleAccounts;

	string m_DeviceIdHash;

    /// <summary>
    /// Starts as null while m_Password starts empty. The submit checks use IsNullOrEmpty, so both
    /// count as not entered.
    /// </summary>
    string m_Mail;

    string m_Password = string.Empty;

	[SerializeField]
	ForgetSend m_InputedSendData;

	/// <summary>
	/// Points at the portrait or landscape window, whichever SwitchForgetWindow last picked. The
	/// selector and cancel code act only on this window.
	/// </summary>
	ForgetWindow m_FgWdCurrent;

	[SerializeField]
	ForgetWindow m_FgWdPortrait;
	[SerializeField]
	ForgetWindow m_FgWdLandscape;

	[SerializeField]
	EX2D_ScrollView_Helper m_ForgetScrollHelperLandscape;

	[SerializeField]
	GameObject m_ScrollItem;

	#endregion

	#region Function

	public void Awake()
	{
		m_CacheTrans = transform;

		// Shows the Google group and reads its selector child. If no accounts come back, the group
		// is hidden again below.
		m_GoogleAccountGroup.SetActive(true);
		m_SelectGoogleAccount = m_GoogleAccountGroup.transform.FindChild("ButtonSelectGoogleAccount").GetComponent<EX2D_Select>();
        m_GoogleAccounts = NetworkNative.getGoogleAccounts();

		m_GoogleAccountIndex = -1;

		if (m_GoogleAccounts != null)
        {
            // Uses the account names as the selector's item labels. The callback stores only the
            // index, which the submit later uses to read both name and key from the same list.
            var values = m_GoogleAccounts.googleAccounts.Select(c => c.name).ToList();
			m_SelectGoogleAccount.Setup(GameString.GetString(Message.Common_msg.ADVANCED_REGISTER_GOOGLE), values,
				(index, name) => {
					m_GoogleAccountIndex = index;
				}, null, TEXT_MAX_LEN
			);
		}
        else
		{
			m_GoogleAccountGroup.SetActive(false);
		}

		// 秘密の質問関連
		System.Action<int, string> onChangedKind = (idx, name) =>
		{
			if (name != null)
			{
				m_InputedSendData.kindIdx = idx;
				m_InputedSendData.kind = name;

				bool isGoogle = name.ToUpper().IndexOf("GOOGLE") >= 0;
				m_FgWdPortrait.SwitchView(isGoogle);
				m_FgWdLandscape.SwitchView(isGoogle);
			}
		};
		// Keeps the last valid index even when the name is cleared, since only the text is reset
		// in the else branch.
		System.Action<int, string> onChangedDomain = (idx, name) =>
		{
			// フルセットで来るので、無効値は来ない
			if( name != null && idx >= 0 )
			{
				m_InputedSendData.domainIdx = idx;
				m_InputedSendData.domain = name;
			}
			else
			{
				m_InputedSendData.domain = string.Empty;
			}
		};
		System.Action<int, string> onChangedQuestion = (idx, name) =>
		{
			// フルセットで来るので、無効値は来ない
			if( name != null && idx >= 0 )
			{
				m_InputedSendData.questionIdx = idx;
				m_InputedSendData.question = name;
			}
			else
			{
				m_InputedSendData.question = string.Empty;
			}
		};
		
		// 個別メニュー
		// 縦
		m_FgWdPortrait.SwitchView(false);
		m_FgWdLandscape.SwitchView(false);
		
		// 縦
		m_FgWdPortrait.gameObject.SetActive(true);
		// Both windows get the same three callbacks, so a selection made in either one writes into
		// the single shared m_InputedSendData.
		m_FgWdPortrait.SetupSelecter(onChangedKind, onChangedDomain, onChangedQuestion);
		// 横
		m_FgWdLandscape.gameObject.SetActive(true);
		m_FgWdLandscape.SetupSelecter(onChangedKind, onChangedDomain, onChangedQuestion);
		
		// 画面更え対応
		SwitchForgetWindow(OrientationManager.I.CurrentMode);
		
		m_ForgetScrollHelperLandscape.AddItem(m_ScrollItem,false,false);
	}

	protected override void OnLoadedData()
	{
		Debug.Log("ToSelect");

		// Every data load returns the screen to the type-selection group and clears any chosen
		// Google account.
		ToSelect();
	}

	public override void OnOrientationChanged (OrientationManager.Orientation orientation)
	{
		// The window is swapped before the base handler runs, so m_FgWdCurrent already matches the
		// new orientation by then.
		SwitchForgetWindow (orientation);
		base.OnOrientationChanged (orientation);
	}

	private void SwitchForgetWindow (OrientationManager.Orientation orientation)
	{
		if (orientation == OrientationManager.Orientation.PORTRAIT)
		{
			m_FgWdCurrent = m_FgWdPortrait;
		}
		else
		{
			m_FgWdCurrent = m_FgWdLandscape;
		}
		
		
		// Only the window for the current orientation stays active.
		m_FgWdPortrait.gameObject.SetActive(orientation == OrientationManager.Orientation.PORTRAIT);
		m_FgWdLandscape.gameObject.SetActive(orientation == OrientationManager.Orientation.LANDSCAPE);
		
		
		// 保存している内容を反映する(入力内容は保持したいという仕様のため)
		if (m_InputedSendData.kindIdx >= 0)
		{
			// Restores the kind and question selectors from the saved indices; -1 skips a
			// selector. Domain is not restored here.
			m_FgWdCurrent.SelectAcountKind.SelectItem(m_InputedSendData.kindIdx);
		}
		
		if (m_InputedSendData.questionIdx >= 0)
		{
			m_FgWdCurrent.SelectQuestion.SelectItem(m_InputedSendData.questionIdx);
		}
		
		// 名前、レベルは固定
		m_FgWdCurrent.InputName.SetText(m_InputedSendData.name);
		m_FgWdCurrent.InputLevel.SetText(m_InputedSendData.level);
		
		// メールアドレスは短縮する
		m_FgWdCurrent.InputMail.SetText (TrimmingText (m_InputedSendData.mail, Menu_Advanced.TEXT_MAX_LEN));

		// 秘密の答えは固定
		m_FgWdCurrent.InputAnswer.SetText(m_InputedSendData.answer);
	}

	/// <summary>
	/// OKボタンが押されたときの挙動を定義するメソッド
	/// </summary>
	private void OnPressedButtonOK()
	{
		// States without a case, such as SELECT_TYPE, ignore OK.
		switch (m_state)
		{
			case STATE.NOTICE:
				// 選択画面へ
				ToSelect();
				break;
			case STATE.GOOGLE:
                // Googleアカウントでの引き継ぎを行う
                SubmitAdvancedUserLoginByGoogleAccount();
				break;
			case STATE.MAIL:
				// メールアドレスでの引き継ぎを行う
				SubmitAdvancedUserLoginByMail();
				break;
			case STATE.FORGET:
				// パスワードを忘れたときの挙動を処理する
				SubmitForgetForm();
				break;
		}
	}

	/// <summary>
	/// キャンセルボタンが押されたときの挙動を規定するメソッド
	/// </summary>
	private void OnPressedButtonCancel()
	{
		switch (m_state)
		{
			// On the type-selection group, Cancel leaves this menu and reopens the opening menu.
			// On the three input groups it returns to type selection instead. NOTICE ignores
			// Cancel.
			case STATE.SELECT_TYPE:
				base.OnEscape();
				ClosePanel();
				GUIManager.GetMenu<Menu_Opening>().OpenPanel();
				break;
			case STATE.MAIL:
			case STATE.GOOGLE:
			case STATE.FORGET:
				ToSelect();
				
				// Calls SelectStart(null) on each forget-form selector that is still open, then
				// reselects the saved kind and question, so the lists are reset to the stored
				// input.
				if (m_FgWdCurrent)
				{
					if (m_FgWdCurrent.SelectAcountKind.isOpened)
					{
						m_FgWdCurrent.SelectAcountKind.SelectStart(null);
					}
					
					if (m_FgWdCurrent.SelectDomain.isOpened)
					{
						m_FgWdCurrent.SelectDomain.SelectStart(null);
					}
					
					if (m_FgWdCurrent.SelectQuestion.isOpened)
					{
						m_FgWdCurrent.SelectQuestion.SelectStart(null);
					}
					
					if (m_InputedSendData.kindIdx >= 0)
					{
						m_FgWdCurrent.SelectAcountKind.SelectItem(m_InputedSendData.kindIdx);
					}
					
					if (m_InputedSendData.questionIdx >= 0)
					{
						m_FgWdCurrent.SelectQuestion.SelectItem(m_InputedSendData.questionIdx);
					}
				}
				break;
		}
	}

    /// ユーザアカウント引き継ぎ(Googleアカウント)
	/// 引き継ぎで使う項目の入力が正しいかをチェック、OKの場合HTTPリクエストを行い、
	/// 入力した項目をUserSettingsクラスのデータに格納して保存、ログインして遷移する処理を行う
	private void SubmitAdvancedUserLoginByGoogleAccount()
    {
        // Googleアカウントの情報が確認出来ない場合はエラー表示
        if (m_GoogleAccountIndex == -1)
		{
			Dialog.Open("ScaleIn", GameString.GetString(Message.Common_msg.ADVANCED_ERROR_NOT_SELECTED_ACCOUNT), EX2D_DialogType.OK);
            return;
        }

		// 選択したアカウントがおかしければエラー表示
        if (m_GoogleAccounts == null || m_GoogleAccounts.googleAccounts == null || m_GoogleAccounts.googleAccounts.Count == 0)
		{
			Dialog.Open("ScaleIn", GameString.GetString(Message.Common_msg.ADVANCED_ERROR_NOTHING_ACCOUNT), EX2D_DialogType.OK);
			return;
		}

        string account = m_GoogleAccounts.googleAccounts[m_GoogleAccountIndex].name;
        string accountKey = m_GoogleAccounts.googleAccounts[m_GoogleAccountIndex].key;
        string deviceId = m_GoogleAccounts.deviceId;

        // Input stays disabled during the request. The failure callback re-enables it; on success
        // the result dialog takes over.
        ControllerEnabled = false;
        // Sends the chosen account's name and key together with this device's unique id.
        Singleton<HTTPRequest2>.I.RequestAPI<ResponseModel>("/register/authgoogle", HTTP.MakePostParams2("account", account, "accountKey", accountKey, "uniqueId", NetworkNative.getUniqueDeviceId()),
                                                           (responce) => {
            OperateRegisterResponse(responce,
                               () => {
                                   // Passes the account name, so the success dialog also saves it
                                   // as the advanced user mail when OK is pressed.
                                   ShowAdvancedAuthSuccessDialog(account);                       
                               }, () => {
                                   ControllerEnabled = true;
                               }
                               );
        });
        return;
    }

    /// ユーザアカウント引き継ぎ(Googleアカウント・IOS専用)
    private void SubmitAdvancedUserLoginByGoogleAccountForIOS()
    {
        // Googleアカウントの情報が確認出来ない場合はエラー表示
        if (string.IsNullOrEmpty(m_Mail))
        {
            Dialog.ErrorDialog(Message.error_msg.ERR_REGISTER_SLINGSHOT_ACCOUNT_NOT_INPUT_EMAIL);
            return;
        }
        if (string.IsNullOrEmpty(m_Password))
        {
            Dialog.ErrorDialog(Message.error_msg.ERR_REGISTER_SLINGSHOT_ACCOUNT_NOT_INPUT_PASSWORD);
            return;
        }

        ControllerEnabled = false;
        Singleton<HTTPRequest2>.I.RequestAPI<ResponseModel>("/register/authgoogleforios", 
                                                            HTTP.MakePostParams2("account", m_Mail, "password", m_Password, "uniqueId", NetworkNative.getUniqueDeviceId()),
            (responce) => {
                OperateRegisterResponse(responce,
                    () => {
                        ShowAdvancedAuthSuccessDialog();
                    }, () => {
                        ControllerEnabled = true;
                    }
                );
                return;
            });
    }

	/// ユーザアカウント引き継ぎ(メールアドレス)
	/// 引き継ぎで使う項目の入力が正しいかをチェック、OKの場合HTTPリクエストを行い、
	/// 入力した項目をUserSettingsクラスのデータに格納して保存、ログインして遷移する処理を行う
	private void SubmitAdvancedUserLoginByMail()
	{
		// メールアドレス・パスワードが未入力の場合はエラー表示
		if (string.IsNullOrEmpty(m_Mail))
		{
			Dialog.ErrorDialog(Message.error_msg.ERR_REGISTER_SLINGSHOT_ACCOUNT_NOT_INPUT_EMAIL);
			return;
		}
		if (string.IsNullOrEmpty(m_Password))
		{
			Dialog.ErrorDialog(Message.error_msg.ERR_REGISTER_SLINGSHOT_ACCOUNT_NOT_INPUT_PASSWORD);
			return;
		}

        ControllerEnabled = false;
        // Sends the entered mail, password and the device's unique id. A success leads to the same
        // dialog as the Google path, but without saving an account.
        Singleton<HTTPRequest2>.I.RequestAPI<ResponseModel>("/register/authslingshot", HTTP.MakePostParams2("email", m_Mail, "password", m_Password, "uniqueId", NetworkNative.getUniqueDeviceId()),
                                                           (responce) => {
            OperateRegisterResponse(responce,
                                   () => {
                                       ShowAdvancedAuthSuccessDialog();
                                   }, () => {
                                       ControllerEnabled = true;
                                   });
        }, null, true);
	}

    /// <summary>
    /// Returns true only when every required string is non-empty. A Google kind needs name, level
    /// and mail; any other kind also needs question and answer. Domain is not part of either list.
    /// </summary>
    private bool CheckInputCompletion( bool isGoogle )
	{
		List<string> list = null;
		if( isGoogle )
		{
			list = new List<string>()
			{
				m_InputedSendData.name, m_InputedSendData.level, m_InputedSendData.mail,
			};
		}
		else
		{
			list = new List<string>()
			{
				m_InputedSendData.name, m_InputedSendData.level, m_InputedSendData.mail,
				m_InputedSendData.question, m_InputedSendData.answer,
			};
		}
		
		bool allComplete = list.All(s => !string.IsNullOrEmpty(s));
		return allComplete;
	}

	/// パスワード忘れたときに送られる処理を定義するメソッド
	private void SubmitForgetForm()
	{
		bool allComplete = true;

		// アカウントの種別の入力が終了しているか
		if( string.IsNullOrEmpty(m_InputedSendData.kind) )
		{
			allComplete = false;
		}

		bool isGoogle = m_InputedSendData.kind.ToUpper().IndexOf("GOOGLE") >= 0;
		allComplete &= CheckInputCompletion(isGoogle);
		
		// 問題が発生した場合すべて入力しろという旨のダイアログを表示
		if( !allComplete )
		{
			ControllerEnabled = false;
			// Input is blocked while the dialog is up, and its close callback restores it.
			Dialog.Open( "ScaleIn", GameString.GetString(Message.Common_msg.FORGET_NOTICE_MSG), EX2D_DialogType.OK, b =>
			{
				ControllerEnabled = true;
			});
			return;
		}

		string sendMessage = GameString.GetString(Message.Common_msg.FORGET_ACOUNT_KIND) + "\n" + m_InputedSendData.kind + "\n";
		string nameMessage = GameString.GetString(Message.Common_msg.FORGET_NAME) + "\n" + m_InputedSendData.name + "\n";
		string levelMessage = GameString.GetString(Message.Common_msg.FORGET_LEVEL) + "\n" + m_InputedSendData.level + "\n";
		string mailMessage = GameString.GetString(Message.Common_msg.FORGET_MAIL) + "\n" + m_InputedSendData.mail + "\n";

		string secret_q = GameString.GetString(Message.Common_msg.ADVANCED_SECRET_Q ) + "\n" + m_InputedSendData.question + "\n";
		string secret_a = GameString.GetString(Message.Common_msg.ADVANCED_SECRET_A ) + "\n" + m_InputedSendData.answer + "\n";

		string body = string.Empty;

		string mailAdress = "inquiry@support.example";
		string subject = string.Empty;
		string reason = string.Empty;

		// ハードウェア-SDKバージョンを取得する
		string userAgent = NetworkNative.getDefaultUserAgent();
		// アプリケーションバージョンを取得する
		string appVersion = GameString.GetString("SYS_APP_VERSION") + NetworkNative.getNativeVersionName();

		// The number of body items is chosen from sendMessage, which holds the kind label and the
		// chosen kind. A Google message gets items 1 to 4; any other gets 1 to 6, which add the
		// secret question and answer.
		bool isGoogleMessage = sendMessage.ToUpper().IndexOf("GOOGLE") >= 0;
		if (isGoogleMessage)
		{
			body += "\n";
			body += " 1." + sendMessage;
			body += "\n";
			body += " 2." + nameMessage;
			body += "\n";
			body += " 3." + levelMessage;
			body += "\n";
			body += " 4." + mailMessage;
		}
		else
		{
			body += "\n";
			body += " 1." + sendMessage;
			body += "\n";
			body += " 2." + nameMessage;
			body += "\n";
			body += " 3." + levelMessage;
			body += "\n";
			body += " 4." + mailMessage;
			body += "\n";
			body += " 5." + secret_q;
			body += "\n";
			body += " 6." + secret_a;
		}

		// The body, a separator line, the notice text and the device user agent make up the mail
		// text.
		reason += body + "\n\n\n-----\n";
		reason += GameString.GetString(Message.Common_msg.FORGET_MAIL_NOTICE) + "\n";
		reason += userAgent;

		subject += GameString.GetString(Message.Common_msg.FORGET_MAIL_SUBJECT);

		// メールを開く＋件名＋本文
		Application.OpenURL("mailto:" + mailAdress + "?subject=" + System.Uri.EscapeDataString(subject) + "&body=%0D%0A%0D%0A" + System.Uri.EscapeDataString(reason) + "%0D%0A" + System.Uri.EscapeDataString(appVersion));
	}

	/// <summary>
	/// Input stays disabled until the dialog closes. OK saves a non-empty account and then logs in
	/// and closes this menu; any other button only re-enables input.
	/// </summary>
	private void ShowAdvancedAuthSuccessDialog(string account = null)
    {
        ControllerEnabled = false;
		Dialog.Open( "ScaleIn", GameString.GetString(Message.Common_msg.ADVANCED_AUTH_SUCCESS), EX2D_DialogType.OK, (button) => {
            if (button == EX2D_DialogButtonType.OK)
            {
                if (!string.IsNullOrEmpty(account))
                {
                    Singleton<UserSettings>.I.AdvancedUserMail = account;
                }
                Login();
                ClosePanel();
            }
            ControllerEnabled = true;
        });
    }
    
    #endregion

    #region State
	
	void SwitchGroup( STATE state )
	{
		m_state = state;
		// Each group is active only when its state matches, so at most one is visible. The iOS
		// Google group is hidden for every state.
		m_SelectGroup.SetActive(m_state == STATE.SELECT_TYPE);
		m_MailAdvancedGroup.SetActive(m_state == STATE.MAIL);
		m_ForgetGroup.SetActive(m_state == STATE.FORGET);
		m_GoogleAccountGroup.SetActive(m_state == STATE.GOOGLE);
		m_GoogleAccountGroupIos.SetActive(false);
	}
	
	/// <summary>
	/// 選択画面に遷移する処理
	/// </summary>
	private void ToSelect()
	{
		SwitchGroup(STATE.SELECT_TYPE);
		m_GoogleAccountIndex = -1;
	}

	/// <summary>
	/// メールアドレスを使った引継ぎに遷移する処理
	/// </summary>
	private void ToMailAccount()
	{
		SwitchGroup(STATE.MAIL);
	}
	
	/// <summary>
	/// Googleアカウントを使った引継ぎに遷移する処理
	/// </summary>
	private void ToGoogleAccount()
	{
		SwitchGroup(STATE.GOOGLE);
	}
	
	/// <summary>
	/// パスワード忘れたケースに遷移する処理
	/// </summary>
	private void ToForgetForm()
	{
		SwitchGroup(STATE.FORGET);
		
		// スクロールの位置がおかしくなるため、更新し直す
		m_ForgetScrollHelperLandscape.ScrollView.ScrollViewSize = new Vector2(400, 250);
		m_ForgetScrollHelperLandscape.UpdateStartPosition();
		m_ForgetScrollHelperLandscape.RepositionItems();
		m_ForgetScrollHelperLandscape.UpdateClipper();
		m_ForgetScrollHelperLandscape.UpdateScrollContentSize(0f, 0f);
		m_ForgetScrollHelperLandscape.UpdateColliderSize();
	}

	/// <summary>
	/// パスワードを忘れたボタンを押したときの挙動を規定するメソッド
	/// 選択画面からのみ入力フォーム画面へ遷移する
	/// </summary>
	private void OnPressButtonForget()
	{
		// The forget form can only be entered from the type-selection group.
		switch (m_state)
		{
			case STATE.SELECT_TYPE:
				ToForgetForm();
				break;
		}
	}
	
	/// <summary>
	/// 戻るボタンを押したときの挙動を定義するメソッド
	/// </summary>
	public override void OnEscape()
	{
		OnPressedButtonCancel();
	}
	
	public override void OnButtonPressed(EX2D_Button iButton)
	{
        Debug.Log(iButton.name);
		// Names that exactly match the cases below are handled here. The suffix and prefix checks
		// after this switch then run for every button as well.
		switch (iButton.name)
		{

			case "ButtonOK":
				OnPressedButtonOK();
				break;
			case "ButtonCancel":
				OnPressedButtonCancel();
				break;
			case "ButtonMailAccount":
				ToMailAccount();
				break;
			case "ButtonGoogleAccount":
				ToGoogleAccount();
				break;
			case "ButtonSelectGoogleAccount":
				// Refuses to open the selector when there are no accounts, using the same message
				// as the submit check.
				if (m_GoogleAccounts == null || m_GoogleAccounts.googleAccounts == null || m_GoogleAccounts.googleAccounts.Count == 0)
				{
					Dialog.Open("ScaleIn", GameString.GetString(Message.Common_msg.ADVANCED_ERROR_NOTHING_ACCOUNT), EX2D_DialogType.OK);
					break;
				}

				m_SelectGoogleAccount.SelectStart(iButton);
				break;
			case "ButtonForget":
				OnPressButtonForget();
				break;
			case "InputMail":
				var input = iButton.GetComponent<Keyboard>();
				// The keyboard starts from the full stored mail. On success, the full text is kept
				// and the button shows the trimmed form.
				input.SetText(m_Mail);
                input.Open((Keyboard.RESULT result, string _text) => {
                    if (result == Keyboard.RESULT.SUCCESS)
                    {
                        m_Mail = _text;
                        input.SetText(TrimmingText(m_Mail, Menu_Advanced.TEXT_MAX_LEN) );
                    }
                });
				break;
            case "InputPassword":
                var passwordInput = iButton.GetComponent<Keyboard>();
                // The password keyboard is opened without preset text, and only a successful
                // result replaces m_Password.
                passwordInput.Open((Keyboard.RESULT result, string _text) => {
                    if (result == Keyboard.RESULT.SUCCESS)
                    {
                        m_Password = _text;
                    }
                });
                break;
		}
		
		// Names ending in _F belong to the forget form. Replace removes every _F in the name, and
		// the remaining name picks the keyboard field or selector. For example, InputName_F
		// becomes InputName.
		if (iButton.name.EndsWith("_F"))
		{
			string name = iButton.name.Replace("_F", string.Empty);
			
			switch (name)
			{
				case "InputName":
				case "InputLevel":
				case "InputMail":
				case "InputA":
				var keybord = iButton.GetComponent<Keyboard>();
				// The callback compares the captured name to pick which m_InputedSendData field
				// gets the text. Non-success results change nothing.
				keybord.Open((Keyboard.RESULT result, string _text) => {
					if (result == Keyboard.RESULT.SUCCESS)
					{
						if (name.Equals("InputName"))
						{
							m_InputedSendData.name = _text;
						}
						else if (name.Equals("InputLevel"))
						{
							m_InputedSendData.level = _text;
						}
						else if (name.Equals("InputMail"))
						{
							m_InputedSendData.mail = _text;
							
							// 表示用の文字列をkeybord側にも反映させる
							iButton.GetComponent<Keyboard>().SetText(TrimmingText(_text, Menu_Advanced.TEXT_MAX_LEN));
						}
						else if (name.Equals("InputA"))
						{
							m_InputedSendData.answer = _text;
						}
					}
				});
				break;
				
				case "ButtonSelectAccount":
				m_FgWdCurrent.SelectAcountKind.SelectStart(iButton);
				break;
				case "ButtonSelectQ":
				m_FgWdCurrent.SelectQuestion.SelectStart(iButton);
				break;
			}
		}
		else if (iButton.name.StartsWith("SelectItem"))
		{
			// List items are routed by their parent's name, with _F removed, to the kind, question
			// or Google account selector.
			string name = iButton.transform.parent.name.Replace("_F", string.Empty);
			
			if (name.IndexOf("ButtonSelectAccount") >= 0)
			{
				m_FgWdCurrent.SelectAcountKind.SelectItem(iButton);
			}
			else if (name.IndexOf("ButtonSelectQ") >= 0)
			{
				m_FgWdCurrent.SelectQuestion.SelectItem(iButton);
			}
			else if (name.IndexOf("ButtonSelectGoogleAccount") >= 0)
			{
				m_SelectGoogleAccount.SelectItem(iButton);
			}
		}
	}

	/// <summary>
	/// スクロールビューのスクロール処理を行う
	/// この関数を直接呼び出すことはない
	/// </summary>
	/// <returns>常に<c>true</c></returns>
	/// <param name='inputPosition'>Input position.</param>
	/// <param name='deltaPosition'>Delta position.</param>
	protected override bool OnTouchMoved(Vector3 inputPosition, Vector3 deltaPosition)
	{
		// In portrait no scrolling is done, and true is returned either way.
		if (OrientationManager.I.CurrentMode == OrientationManager.Orientation.PORTRAIT)
		{
			return true;
		}
		// スクロールビュー(ヘルパー)を読むとかナントカ・・・・・・
		m_ForgetScrollHelperLandscape.ScrollView.Scroll(inputPosition, deltaPosition);
		return true;
	}

	/// <summary>
	/// ログイン処理を行う
	/// </summary>
	private void Login()
	{
        // The advanced flag is set before the fade and the login call, so it is already set when
        // the login runs.
        Singleton<UserSettings>.I.IsAdvanced = true;
        Singleton<GUIManager>.I.DispConnecting(true);
		Singleton<GUIBgManager>.I.FadeOut(() =>
		{
			Singleton<LoginManager>.I.Login((errorCode) =>
				{
					switch (errorCode)
					{
						case ErrorCode.SUCCESS:
							// On success, the face menu opens and this menu closes, and the
							// background changes to bg_02. Once the home menu has finished
							// opening, the BGM plays, the screen fades in and the one-shot
							// CompleteOpen callback is cleared.
							Menu_Face menuFace = GUIManager.GetMenu<Menu_Face>();
							if (menuFace != null)
							{
								menuFace.OpenPanel("None", true);
							}
							
							ClosePanel("None");
							
							Singleton<GUIBgManager>.I.ChangeBGWithNoFade("bg_02",
								() =>
							{
								var home = GUIManager.GetMenu<Menu_Home>();
								home.OpenPanel("None", true);
								home.CompleteOpen = delegate()
								{
									Singleton<Sounds>.I.PlayBGM(BGMClips.BGM_Menu_DL);
									Singleton<GUIBgManager>.I.FadeIn(() =>
									{
										home.CompleteOpen = null;
									});
								};
							});
							break;
						default:
							// Any login error moves back to the opening menu.
							Singleton<GUIBgManager>.I.Transition(this, GUIManager.GetMenu<Menu_Opening>());
							break;
					}
				});
		});
	}

    void OperateRegisterResponse(ResponseModel response, System.Action onSuccess, System.Action onFailed)
    {
        // A null response calls onFailed at once with no dialog.
        if(response == null)
        {
            onFailed();
            return;
        }

        switch (response.GetErrorCode())
        {
            case ErrorCode.SUCCESS:
                // onSuccess may be null, in which case success does nothing further here.
                if(onSuccess != null)
                {
                    onSuccess();
                }
                break;
            default:
                Dialog.ErrorDialog(response, errorCode => {
                    // An unknown error sends the player back to the title after the error dialog
                    // closes. Other errors leave the player on this screen and run onFailed.
                    if (errorCode == ErrorCode.ERR_UNKNOWN)
                    {
                        ReturnTitle();
                    }
                    else if (onFailed != null)
                    {
                        onFailed();
                    }
                });
                break;
        }
    }

	/// <summary>
	/// Returns text unchanged when it is null or at most max characters. Longer text keeps max - 1
	/// characters plus an ellipsis, so a 30-character address with max 25 becomes 24 characters and
	/// the ellipsis, 25 in all.
	/// </summary>
	private string TrimmingText (string text, int max)
	{
		string display = string.Empty;
		
		if (text != null && text.Length > max)
		{
			display = text.Substring (0, max - 1);
			display += "…";
		}
		else
		{
			display = text;
		}
		
		return display;
	}
	#endregion
}
