/*
 * Drives the new-user registration panel: a name and code entry group, then an agreement step with
 * a checkbox, then the user creation request. OpenPanelRegist picks the NAME_INVITE layout from
 * m_RegistList, which swaps RegistGrp and the keyboard fields to that layout's objects before the
 * panel opens. Button presses move between the two groups. ButtonOk checks the name and checkbox,
 * gathers weapon, face and referrer data, locks input and posts to /user/create. The response
 * unlocks input and either closes the panel and calls OnComplete, or shows an error dialog whose
 * unknown-error path calls OnFailed and returns to the title.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Message;

public class Menu_Registration : EX2D_GUIController
{
	public GameObject RegistGrp;
	public GameObject AgreeGrp;
	public TextMesh TextDescription;
	public TextMesh TextUserName;
	public TextMesh TextInviteCode;
    public TextMesh TextTermCheck;

	public Keyboard KeyboardUserName;
    public Keyboard KeyboardInviteCode;
    public Keyboard KeyboardPreRegistCode;

    /// <summary>
    /// The layout currently shown; its integer value is also the index into m_RegistList, and it is
    /// set by SwitchUserCreateDialog.
    /// </summary>
    [SerializeField]
    REGIST_TYPE m_RegistType = REGIST_TYPE.NAME_INVITE_PREREGIST;

    /// <summary>
    /// Each value's integer is used as an index into m_RegistList, so the list must hold one entry
    /// per value in this order.
    /// </summary>
    public enum REGIST_TYPE
    {
        NAME_ONLY,
        NAME_INVITE,
        NAME_PREREGIST,
        NAME_INVITE_PREREGIST
    }

    [SerializeField]
    List<RegistLabels> m_RegistList = new List<RegistLabels>();

    /// <summary>
    /// One layout: its parent group and the keyboards it uses. The invite keyboard may be null;
    /// ButtonOk then sends an empty invite code.
    /// </summary>
    [Serializable]
    public class RegistLabels
    {
        public GameObject GrpParent;
        public Keyboard KeyboardUserName;
        public Keyboard KeyboardInviteCode;
        public Keyboard KeyboardPreRegistCode;
    }

    public void Start()
    {

    }

    /// <summary>
    /// Its activeSelf is the only record of whether the user ticked the agreement box.
    /// </summary>
    public GameObject CheckMark;

	/// <summary>
	/// Each time it opens, the panel resets to the entry step with the checkbox cleared. request_my
	/// is passed straight to OpenPanel.
	/// </summary>
	public void OpenPanelRegist( string animationName, bool request_my = true )
	{
        SwitchUserCreateDialog(REGIST_TYPE.NAME_INVITE);
        // REG_AGREEMENT_CHECK_2 is the format string, with REG_AGREEMENT_CHECK_1 inserted as its
        // argument and wrapped in yellow rich-text colour tags.
        TextTermCheck.text = string.Format(
            GameString.GetString(
                Common_msg.REG_AGREEMENT_CHECK_2),
                "<color=yellow>"+GameString.GetString(Common_msg.REG_AGREEMENT_CHECK_1) + "</color>"
        );
		RegistGrp.SetActive( true );
		AgreeGrp.SetActive( false );
		CheckMark.SetActive( false );
		OpenPanel( animationName, request_my );					
	}

	protected override void PlayOpenAnimation( string animationName )
	{
		base.PlayOpenAnimation( animationName );
		EX2D_GUITransition.ExecAnimation( gameObject, animationName );
	}

	protected override void PlayCloseAnimation( string animationName )
	{
		base.PlayCloseAnimation( animationName );
		EX2D_GUITransition.ExecAnimation( gameObject, animationName );
	}

    /// <summary>
    /// 事前登録ようにダイアログ変更
    /// </summary>
    void SwitchUserCreateDialog(REGIST_TYPE type)
    {
        // Throws if m_RegistList has fewer than (int)type + 1 entries; for example, NAME_INVITE
        // needs at least two.
        m_RegistType = type;
        //必要に応じたタイプに変更
        RegistLabels _data = m_RegistList[(int)m_RegistType];

        RegistGrp = _data.GrpParent;

        KeyboardUserName = _data.KeyboardUserName;
        KeyboardInviteCode = _data.KeyboardInviteCode;
        KeyboardPreRegistCode = _data.KeyboardPreRegistCode;

        // Shows only the chosen layout's group and hides every other one, comparing each group
        // against the newly assigned RegistGrp.
        m_RegistList.ForEach(l => l.GrpParent.SetActive(l.GrpParent.Equals(RegistGrp)));
    }

	// APIからのデータ取得後に、表示データを更新する。
	protected override void LoadAPIData()
	{

	}

	/// <summary>
	/// The back key only acts on the agreement step. It returns to entry, clears the checkbox and
	/// turns BackKeyEnabled off, matching ButtonCancel.
	/// </summary>
	public override void OnEscape()
	{
		if ( AgreeGrp.activeSelf == true )
		{
			RegistGrp.SetActive( true );
			AgreeGrp.SetActive( false );
			CheckMark.SetActive( false );
			BackKeyEnabled = false;
		}
	}

    [SerializeField]
    exSprite iconHand;

    /// <summary>
    /// Set by the caller. OnComplete runs after a successful create; OnFailed runs just before
    /// returning to the title on an unknown error.
    /// </summary>
    System.Action m_OnComplete = null;
    public System.Action OnComplete
    {
        get { return m_OnComplete; }
        set { m_OnComplete = value; }
    }


    System.Action m_OnFailed = null;
    public System.Action OnFailed
    {
        get { return m_OnFailed; }
        set { m_OnFailed = value; }
    }

	public override void OnButtonPressed( EX2D_Button iButton )
	{
		switch( iButton.name )
		{
		case "ButtonTerms":
            GUIManager.GetMenu<Menu_WebView>().OpenURL("/tos/agreement", GameString.GetString(Message.Common_msg.REG_AGREEMENT_CHECK_1));

			break;
		case "Checkbox":
			CheckMark.SetActive( !CheckMark.activeSelf );

            // Any press hides the hand hint that a missing-agreement error shows.
            EnableCheckboxNavi(false);
			break;
		case "ButtonRegistration":	
			// 登録ボタン押下
			if(KeyboardUserName.InputText.Trim().Length == 0)
			{	
                Dialog.Open( "None", GameString.GetString(Common_msg.REG_NAME_ERROR), EX2D_DialogType.OK, null, null );
				break;	
			}
            // With a valid name, the panel moves to the agreement step; from there the back key or
            // ButtonCancel returns here.
            RegistGrp.SetActive( false );
          
			AgreeGrp.SetActive( true );
			BackKeyEnabled = true;

            Native.TrackPageView(Native.PAGE_TUT, "Name");

            EnableCheckboxNavi(false);
			break;

		case "ButtonCancel":
			RegistGrp.SetActive( true );
			AgreeGrp.SetActive( false );
			CheckMark.SetActive( false );
			BackKeyEnabled = false;
			break;

		case "ButtonOk":
			// Same trimmed-name check as ButtonRegistration, so a whitespace-only name is
			// rejected.
			if(KeyboardUserName.InputText.Trim().Length == 0)
			{	
                Dialog.Open( "None", GameString.GetString(Common_msg.REG_NAME_ERROR), EX2D_DialogType.OK, null, null );
				break;	
			}

			// チェックボックス選択確認
			if ( CheckMark.activeSelf == false )
			{
                Dialog.Open("None", GameString.GetString(Common_msg.REG_AGREEMENT_ERROR), EX2D_DialogType.OK, null, null );
                EnableCheckboxNavi(true);
				break;
			}

			// ボタン押下した直後のボタン連打防止
			iButton.ButtonEnable = false;

			// 武器指定
			int initWeapon = 0;
			// The selected weapon index is sent one-based; if the weapon menu is absent,
			// initWeapon stays 0.
			Menu_InitialWeaponSelect weaponSelectMenu = GUIManager.GetMenu<Menu_InitialWeaponSelect>();
			if(weaponSelectMenu != null)
			{
				initWeapon = weaponSelectMenu.SelectedWeaponNo + 1;
			}

            // 初期キャラ／必須＆自由項目【顔】
            string createLeaderFace = "m1";
            string createLeaderEye  = "1";
            // Face and eye keep the defaults above when the character menu is absent.
            Menu_InitializeCharaSelect createLeaderMenu = GUIManager.GetMenu<Menu_InitializeCharaSelect>();
            if( createLeaderMenu != null )
            {
                createLeaderFace = createLeaderMenu.GetFaceType();
                createLeaderEye  = createLeaderMenu.GetEyeType();
            }
            
			// Input is blocked and the connecting indicator shown; the response callback reverses
			// both.
			ControllerEnabled = false;
            Singleton<GUIManager>.I.DispConnecting( true, false, LayerMaskDef.Default );

            // The invite code stays empty unless the layout has an invite keyboard holding text,
            // and it is upper-cased when sent.
            string strInviteCode = string.Empty;
            if( KeyboardInviteCode != null) 
            {
                if( string.IsNullOrEmpty(KeyboardInviteCode.InputText) == false ) 
                {
                    strInviteCode = KeyboardInviteCode.InputText;
                }
            }

			// Referrer values are stored in UserSettings with null or empty normalised to empty
			// strings, then read back for the c, a and p parameters. With no referrer, whatever
			// UserSettings already holds is sent.
			var install_ref = Native.GetInstallReferrer();
            if(install_ref != null) 
            {
                Singleton<UserSettings>.I.PromC =
                    string.IsNullOrEmpty(install_ref.fromCode) ? string.Empty : install_ref.fromCode;
                Singleton<UserSettings>.I.PromA =
                    string.IsNullOrEmpty(install_ref.fromAffiliate) ? string.Empty : install_ref.fromAffiliate;
                Singleton<UserSettings>.I.PromP =
                    string.IsNullOrEmpty(install_ref.fromParam) ? string.Empty : install_ref.fromParam;
            }


            Native.TrackPageView(Native.PAGE_TUT, "BeforeUserCreate");

            IsButtonLocked = true;
			// Parameters are name/value pairs. agreement and above18 are always sent as 1;
			// execution only reaches this point with the checkbox set.
			Singleton<HTTPRequest2>.I.RequestAPI<UserMyModel>(
                "/user/create",
                          HTTP.MakePostParams2(
                              "name", KeyboardUserName.InputText,
                              "inviteCode", strInviteCode.ToUpper(),
                              "leaderFace", createLeaderFace,
                              "leaderEye", createLeaderEye,
                              "initWeapon", initWeapon.ToString(),
                              "agreement", 1.ToString(),// パース時中身が1の場合「{」から始まらない
                              "above18", 1.ToString(),
                              "d", NetworkNative.getUniqueDeviceId(),

                              "c", Singleton<UserSettings>.I.PromC,
                              "a", Singleton<UserSettings>.I.PromA,
                              "p", Singleton<UserSettings>.I.PromP
                          ),
                new APISuccess<UserMyModel>
                (
                    result =>
                    {
                        // Input is restored before the code is checked, so both the success and
                        // error paths leave the panel usable.
                        ControllerEnabled = true;
                        Singleton<GUIManager>.I.DispConnecting( false, false, LayerMaskDef.Default );
                        IsButtonLocked = false;
                        System.Action backToTitle = () =>
                        {
                            if(OnFailed!= null)
                            {
                                OnFailed.Invoke();
                            }

                            ReturnTitle(null);
                        };
                        // ボタン連打防止機能を有効に
                        iButton.ButtonEnable = true;

                        // Any non-success code opens the error dialog. Only ERR_UNKNOWN, as
                        // reported to the dialog callback, leads back to the title.
                        switch(result.GetErrorCode())
                        {
                            case ErrorCode.SUCCESS:
                            {
	                            Singleton<LocalCacheManager>.I.CampaignInfo = result.campaignInfo;
                                Native.PublishInstallToFacebook();
                                Native.TrackPageView(Native.PAGE_TUT, "UserCreate");

                                // The panel closes first, then the caller is notified.
                                Close( "None" );
                                if(OnComplete != null)
                                {
                                    OnComplete.Invoke();
                                }
                                break;
                            }

                            default:
                            {
                                Dialog.ErrorDialog(result, code => {
                                    switch(code)
                                    {
                                        case ErrorCode.ERR_UNKNOWN:
                                        {
                                            backToTitle();
                                            break;
                                        }
                                    }
                                });
                                break;
                            }
                        }
                    }
                ),
				null,
				false);
            
            break;

        // Each keyboard-field button opens the Keyboard on its own object. On success the text is
        // copied into its child TextMesh; otherwise the label stays as it was.
        case "KeyboardUserName":
        case "KeyboardInviteCode":
        case "KeyboardPreregistCode":
            {
                iButton.GetComponent<Keyboard>().Open(
                    (result, text) => {
                        if(result == Keyboard.RESULT.SUCCESS)
                        {
                            iButton.GetComponentInChildren<TextMesh>().text = text;
                        }
                    }
                );
            }
            break;

        }
	}

    /// <summary>
    /// Toggles only the renderer, so the hand object itself stays active.
    /// </summary>
    void EnableCheckboxNavi(bool enable)
    {
        iconHand.renderer.enabled = enable;
    }
}
