/*
 * Runs a friends screen that shows the player's appeal comment, invite code, leader character,
 * follow and follower counts and message and follower badges. LoadAPIData fetches /user/my, the
 * ext data, /chara/list and /friend/info as a nested chain, storing each model in a field, and
 * OnOpened later reads those fields to fill the counters, badges and character. Buttons lead to
 * the follow lists, an invite-code search, the message list behind an age check, the invitation
 * menu, and an appeal comment editor that posts through SendUpdateMessage. isConnecting is shared
 * by the search and comment posts, and m_BackKeyLock blocks the back action for one frame after
 * each load.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class Menu_Pub : EX2D_GUIController 
{
	private const int inviteLimit = 5;
	private MyModel m_MyModel;										// マイページ情報
	[SerializeField]private TextMesh appealComment;
	[SerializeField]private TextMesh inviteCode;	// 紹介コード
	[SerializeField]private PrefabLocator _followingCounterWindowLocator;
	[SerializeField]private PrefabLocator _followerCounterWindowLocator;
	[SerializeField]private Transform characterLocator;
	[SerializeField]private GameObject titleBg;
	[SerializeField]private PrefabLocator m_NotificationBadge_Message;	// メッセージ通知.
	[SerializeField]private PrefabLocator m_NotificationBadge_Follower;	// フォロワー通知.
	[SerializeField]private FriendInfoModel m_InfoModel;
	private CharaModels m_CharaModels;
	private UIPlayer ui_player;

	// Input Custom InviteCode
	[SerializeField] GUIClip m_GuiClip;
	/// <summary>
	/// Kept after its dialog closes, so the next search dialog can start with the text typed last
	/// time and DialogCallBack can read the input.
	/// </summary>
	private Dialog m_CustomCodeInputDialog = null;

	/// <summary>
	/// Set by OpenPanel(bool). When false, LoadAPIData only builds the footer and locks the back
	/// key, so the models stored by an earlier load stay in use.
	/// </summary>
	private bool m_Request = true;
	private Keyboard m_CurrentKeyboard;
	private bool m_BackKeyLock;
	/// <summary>
	/// Shared by the friend search and the comment update: set before each POST and cleared in its
	/// callback, so a second send while one is pending is dropped.
	/// </summary>
	private bool isConnecting = false;

	public Menu_Pub()
	{
	}

	/// <summary>
	/// Resolved through the locator on every read; the getter itself keeps no cached instance.
	/// </summary>
	private FriendCounterWindow followingCounterWindow
	{
		get{ return _followingCounterWindowLocator.GetInstance<FriendCounterWindow>(); }
	}

	private FriendCounterWindow followerCounterWindow
	{
		get{ return _followerCounterWindowLocator.GetInstance<FriendCounterWindow>(); }
	}

	// メッセージ通知.
	public NotificationBadge NotificationBadge_Message
	{
		get{ return m_NotificationBadge_Message.GetInstance<NotificationBadge>(); }
	}

	// フォロワー通知.
	public NotificationBadge NotificationBadge_Follower
	{
		get{ return m_NotificationBadge_Follower.GetInstance<NotificationBadge>(); }
	}

	public void CreateFooter()
	{
		GUIManager.SetFooterKey("Pub");
		// The footer's back action goes through OnEscape, so it obeys the one-frame back-key lock
		// too.
		GUIManager.OpenFooter(this, () => { OnEscape(); },null);
	}

	public void OpenPanel(bool request)
	{
		// The flag must be stored before the panel opens, because LoadAPIData reads it.
		m_Request = request;
		OpenPanel("None", true);
	}

	/// <summary>
	/// Each request in the chain is sent only after the previous one succeeds. Any error goes to
	/// LoadingErrorOccured and ends the chain there, so the later models keep their old values.
	/// </summary>
	protected override void LoadAPIData ()
	{
		CreateFooter ();

		//戻るボタンを１フレームロックする
		Singleton<GUIManager>.I.StartCoroutine(WaitKeyInput());

		if (m_Request == false) {
			return;
		}


		// Raised once for the whole four-request chain; m_LoadSuccessCount is raised only when the
		// final /friend/info call succeeds.
		m_ConnectCount += 1;

		HTTPRequest2.I.RequestAPI<UserMyModel>
		(
			"/user/my",
			(UserMyModel mymodel) =>
			{
				if (mymodel.IsError()) {
					LoadingErrorOccured(mymodel);
				} else {
					m_MyModel = mymodel.my;
					if(m_MyModel != null)
					{
						SetAppealComment(m_MyModel.appeal);
					}
					RequestMyExt((UserMyExtModel myext) =>
						{ 
							if(myext.IsError()){
								LoadingErrorOccured(myext);
							}else{
								// 自分の招待コード取得
								var _myExtModel = myext.myExt;            
								// GetInviteCode already returns customInviteCode when it is set,
								// and falls back to inviteCode otherwise.
								inviteCode.text = GetInviteCode(_myExtModel);
								//カスタム招待コードが設定済みの場合は上書き
		                        if (!string.IsNullOrEmpty(_myExtModel.customInviteCode)) 
		                        {
		                            inviteCode.text = _myExtModel.customInviteCode;
		                        }

								HTTPRequest2.I.RequestAPI<CharaModels>(
									"/chara/list",
									(CharaModels chara_models) => {
										if (chara_models.IsError()) {
											LoadingErrorOccured(chara_models);
											return;
										} else {
											m_CharaModels = chara_models;

											// The character object is built only on the first
											// successful load and reused afterwards. It is
											// parented under characterLocator, centred, scaled by
											// 110 and turned 180 degrees about Y.
											if(ui_player == null)
											{
												GameObject charaprefab = Resources.Load(CharacterGenerator.UIPlayerPrefabPath) as GameObject;
												GameObject data = Object.Instantiate(charaprefab) as GameObject;
												charaprefab = null;
												if(data != null)
												{
													ui_player = data.GetComponent<UIPlayer>();
													if(ui_player != null)
													{
														Transform tr = ui_player.transform;
														tr.parent = characterLocator;
														tr.localPosition = Vector3.zero;
														tr.localScale = Vector3.one * 110.0f;
														tr.localEulerAngles = new Vector3(0,180,0);
													}		
												}
											}
										}
										HTTPRequest2.I.RequestAPI<FriendInfoModel>
										(
											"/friend/info",
											(FriendInfoModel info) => {
												if(info.IsError()) {
													LoadingErrorOccured(info);
												} else {
													m_InfoModel = info;
													m_TipsURL = info.tipsURL;
													m_TipsTitle = info.tipsTitle;
													// The remaining invite count is pushed only when
													// GetMenu returns an invitation menu.
													Menu_Invitation invite = GUIManager.GetMenu<Menu_Invitation>(false);
													if(invite != null)
													{
														invite.LeftInviteCount = info.canInviteCount;
													}

													if(m_GuiClip != null)
													{
														m_GuiClip.Init();
													}

													m_LoadSuccessCount++;
												}
											});
									});
							}
						});
				}
			});
	}

	protected override bool OnLoadDataFailed()
	{
		// Any load failure sends the player back to the home screen.
		ShowHome(null, false);
		return true;
	}

	/// <summary>
	/// Reads m_CharaModels, m_InfoModel and m_MyModel, so it depends on a completed load chain
	/// having set them. Each counter pairs a current count from /friend/info with a limit from
	/// /user/my.
	/// </summary>
	public override void OnOpened()
	{
		// メニュー
		base.OnOpened();

		ui_player.InitWithDownLoadAsset(m_CharaModels.GetLeader(), LayerMaskDef.GUI);

		if(m_GuiClip != null)
		{
			m_GuiClip.Init();
		}

		StartAppealScroll();



		// フォロー数
		followingCounterWindow.SetFriendCount(m_InfoModel.followCount,m_MyModel.maxFollowCnt,FriendCounterWindow.MODE.FOLLOWING);
		// フォロワー数
		followerCounterWindow.SetFriendCount(m_InfoModel.followerCount,m_MyModel.maxFollowerCnt,FriendCounterWindow.MODE.FOLLOWER);
		// メッセージ通知.
		NotificationBadge_Message.SetCount(m_InfoModel.messageCount);
		NotificationBadge_Message.Show (true);
		// フォロワー通知.
		NotificationBadge_Follower.SetCount(m_InfoModel.newFollowerCount);
		NotificationBadge_Follower.Show (true);

		ShowTipsWebviewIfNeeded();
	}

	public override void ClosePanel (string animation = "None")
	{
		// Stops the comment scroller while the panel is closed; StartAppealScroll turns it back
		// on.
		if (m_CacheScrollComment != null) {
			m_CacheScrollComment.enabled = false;
		}

		base.ClosePanel (animation);
	}

	protected override void PlayOpenAnimation(string animationName)
	{
		base.PlayOpenAnimation(animationName);
		EX2D_GUITransition.ExecAnimation(gameObject, animationName);
	}
	protected override void PlayCloseAnimation(string animationName)
	{
		base.PlayCloseAnimation(animationName);
		EX2D_GUITransition.ExecAnimation(gameObject, animationName);
	}

	public override void OnButtonPressed(EX2D_Button iButton)
	{
		// An open comment keyboard is closed first, whichever button was pressed; buttons are then
		// told apart by GameObject name.
		if (m_CurrentKeyboard != null) 
		{
			m_CurrentKeyboard.Close (string.Empty);
		} 

		switch(iButton.name)
		{
			case "ButtonFriendList":
			{
				ClosePanel("None");
				OpenFollowList();
				break;
			}
			case "ButtonFollowerList":
			{
				ClosePanel("None");
				OpenFollowerList();
				break;
			}
			case "ButtonSearchFriend":
			{
				// Ext data is fetched again on every press, so the self-search check uses the
				// current invite code.
				RequestMyExt((UserMyExtModel userMyExtModel) => 
					{
						var _myExtModel = userMyExtModel.myExt;            
						string _message = string.Empty;
						if (m_CustomCodeInputDialog != null) 
						{
							// The text from the previous search dialog is copied into the new one,
							// so a rejected code can be edited instead of retyped.
							_message = m_CustomCodeInputDialog.KeyboardInput.GetComponent<Keyboard>().InputText;
						}
						m_CustomCodeInputDialog = Dialog.Open ("FadeIn", GameString.GetString("FRIEND_INPUT_INVITE_CODE"), EX2D_DialogType.INPUT_YESNO, (EX2D_DialogButtonType btn) => 
							{ 
								DialogCallBack(btn, _myExtModel); 
							},null);
						m_CustomCodeInputDialog.KeyboardInput.GetComponent<Keyboard>().InputText = _message;
					});
				break;
			}

			case "ButtonMessage":
			{
				RequestMyExt((UserMyExtModel userMyExtModel) => 
					{
						Debug.Log("userMyExtModel.myExt.isAgeAuthenticated : "+userMyExtModel.myExt.isAgeAuthenticated);
						CheckInputAge(GameString.GetString (Message.Common_msg.AGELIMIT_INPUT_MSG),userMyExtModel.myExt,()=>
							{
								OpenMessageList ();
							});
					});
				break;
			}
			case "ButtonInvitation":
			{
				// The appeal comment is hidden while the invitation menu is open. The close
				// callback shows it again, restarts its scroll and takes the invite code shown by
				// that menu.
				Menu_Invitation invite = GUIManager.GetMenu<Menu_Invitation>(false);
				invite.OpenPanel("UpIn");

						invite.OnCloseCallback = ()=>{
							if(appealComment != null)
							{
								appealComment.gameObject.SetActive(true);

								StartAppealScroll();

								// 自分の招待コード取得
								inviteCode.text = invite.InviteCode;
							}
						};

				appealComment.gameObject.SetActive(false);

				break;
			}
			case "KeyboardMessage":
			{
				InputComment(iButton);
				break;
			}
     	 }
	}

	private void InputComment(EX2D_Button iButton)
	{
		RequestMyExt((UserMyExtModel userMyExtModel) => 
			{
				// The keyboard is stored in a field so the next button press can close it.
				m_CurrentKeyboard = iButton.GetComponent<Keyboard>();
				if(m_CurrentKeyboard != null)
				{
					CheckInputAge(GameString.GetString (Message.Common_msg.AGELIMIT_INPUT_MSG),userMyExtModel.myExt,()=>
						{
							KeyboardInputMessage(m_CurrentKeyboard);
						});
				}
			});
	}


	public override void OnEscape()
	{
		// Set for one frame by WaitKeyInput after each load.
		if(m_BackKeyLock)
		{
			return;
		}

		ShowHome(null, false);
	}



	private void OpenFollowList()
	{
		// The three list transitions differ only in the target menu; all use the "bg_02"
		// background and empty callbacks.
		Singleton<GUIBgManager>.I.Transition(
					this,
					GUIManager.GetMenu<Menu_FriendFollowingList>(false),
					() =>
					{

					},
					() =>
					{
					},
					"bg_02",
					true,
					true
		);
	}

	private void OpenFollowerList()
	{
		Singleton<GUIBgManager>.I.Transition(
				this,
				GUIManager.GetMenu<Menu_FriendFollowerList>(false),
				() =>
				{

				},
				() =>
				{
				},
				"bg_02",
				true,
				true
		);

	}

	private void OpenMessageList()
	{
		Singleton<GUIBgManager>.I.Transition(
				this,
				GUIManager.GetMenu<Menu_FriendMutualList>(false),
				() =>
				{
				},
				() =>
				{
				},
				"bg_02",
				true,
				true
		);

	}


	private void DialogCallBack(EX2D_DialogButtonType btn, MyExtModel myExtModel)
	{
		// Checks run in this order: empty input, the player's own code, then a pending request.
		// The own-code test compares against GetInviteCode, so with customInviteCode "ABC" set,
		// typing the plain inviteCode passes that test.
		if (btn == EX2D_DialogButtonType.YES || btn == EX2D_DialogButtonType.OK) {

            string inputCode = m_CustomCodeInputDialog.InputText;
            if(string.IsNullOrEmpty(inputCode))
            {
                Dialog.Open("FadeIn", GameString.GetString("FRIEND_INPUT_EMPTY_INVITE_CODE"), EX2D_DialogType.OK); 
                return;
            }
            else if(GetInviteCode(myExtModel).Equals(inputCode))
            {
                Dialog.Open("FadeIn", GameString.GetString("FRIEND_CANT_SEARCH_ONESELF"), EX2D_DialogType.OK);
                return;
            }
            if (isConnecting){
                return;
            }

            Singleton<GUIManager>.I.DispConnecting(true, true, LayerMaskDef.GUI);
            isConnecting = true;
            HTTPRequest2.I.RequestAPI<FriendSearchModel>("/friend/search", 
            	HTTP.MakePostParams2("code", inputCode),
            	(FriendSearchModel friendSearch) => {
                	Singleton<GUIManager>.I.DispConnecting(false, false, LayerMaskDef.Default);
                	isConnecting = false;
                	// On success the search result is handed to the search menu before the
                	// transition. On error, ERR_UNKNOWN returns the player to the title screen
                	// after the error dialog.
                	if (friendSearch.GetErrorCode() == ErrorCode.NOERR) {
                    	Menu_FriendSearch menu_Search = GUIManager.GetMenu<Menu_FriendSearch>(false);
                    	menu_Search.friendSearch = friendSearch;
                    	Singleton<GUIBgManager>.I.Transition(
                    		this,
                    		menu_Search,
					        null,
					        null,
					        "bg_02",
					        true,
					        true);
                	} else {
                    	Dialog.ErrorDialog(friendSearch, (ErrorCode errorCode) => {
                        	if (errorCode == ErrorCode.ERR_UNKNOWN) {
                            	ReturnTitle(null);
                        	}
                    	});
                	}
            	});
		}
	}

	public string GetInviteCode(MyExtModel myExtModel)
	{
		// A null model gives an empty string. A non-empty custom code wins over inviteCode, which
		// is returned as stored.
		if (myExtModel != null) 
		{
      		if (!string.IsNullOrEmpty(myExtModel.customInviteCode)) 
            {
				return myExtModel.customInviteCode;
			}

			return myExtModel.inviteCode;
		}

		return string.Empty;
	}

	/// <summary>
	/// Runs on the GUIManager singleton; yield return null resumes on the next frame, so escape
	/// presses are ignored for exactly one frame.
	/// </summary>
	private IEnumerator WaitKeyInput()
	{
		m_BackKeyLock = true;

		yield return null;

		m_BackKeyLock = false;
	}

	private void SetAppealComment(string comment)
	{
		// Null or empty comments show the stored placeholder text instead.
		if(string.IsNullOrEmpty(comment) || comment.Length==0){
			appealComment.text = GameString.GetString(Message.Common_msg.PUB_APPEAL_EMPTY_TEXT);
		}else{
			appealComment.text = comment;
		}
	}

	private void StartAppealScroll()
	{
		Menu_Invitation invite = GUIManager.GetMenu<Menu_Invitation>(false);
		// Does nothing while the invitation menu is open with its controller enabled, because the
		// comment is hidden then.
		if(invite.CurrentState == Menu_Invitation.State.Opened && invite.ControllerEnabled == true){
			return;
		}

		// The scroller is looked up and initialised only on its first use. Later calls only
		// re-enable it and ask it to check and start scrolling.
		if(m_CacheScrollComment == null){
			m_CacheScrollComment = appealComment.GetComponent<TextMeshScroller>();
			if(m_CacheScrollComment != null){
				m_CacheScrollComment.Init();
			}
		}

		if(m_CacheScrollComment != null){
			m_CacheScrollComment.enabled = true;
			m_CacheScrollComment.CheckAndStartScroll();
		}
	}

	TextMeshScroller m_CacheScrollComment;

	private void SendUpdateMessage(string message)
	{
		// A second update while one is pending is silently dropped.
		if ( isConnecting == true ){
			return;
		}

		Singleton<GUIManager>.I.DispConnecting(true, true, LayerMaskDef.GUI);
		isConnecting = true;
		HTTPRequest2.I.RequestAPI<UserMyModel>(
			"/user/updatecomment",
			HTTP.MakePostParams2("comment",message),
			(UserMyModel result) => {
				Singleton<GUIManager>.I.DispConnecting(false, false, LayerMaskDef.Default);
				isConnecting = false;
				if(result.GetErrorCode() == ErrorCode.NOERR){
					// The displayed comment is taken from the server response, not from the text
					// that was sent.
					SetAppealComment(result.my.appeal);

					StartAppealScroll();

					// The local cache is updated with the same response, so later reads of My
					// match the comment just saved.
					Singleton<LocalCacheManager>.I.My.Update(result);
					Dialog.Open("FadeIn",GameString.GetString (Message.Common_msg.UPDATE_APPEAL_COMMENT), EX2D_DialogType.OK);
				} else {
					Dialog.ErrorDialog(result);
				}
         	}
		);
	}


	protected override void OnPreClose()
	{

	}
	protected MyModel MyModel
	{
		get { return m_MyModel; }
		set {
			m_MyModel = value;
		}
	}

	private void KeyboardInputMessage(Keyboard keyboard)
	{
		keyboard.Open((Keyboard.RESULT result,string text)=>{
			if(result == Keyboard.RESULT.SUCCESS)
			{
				// A confirmation dialog appears only for non-empty text that differs from the
				// stored appeal; cancelled or unchanged input does nothing.
				if(m_MyModel.appeal != text && string.IsNullOrEmpty(text) == false){
					Dialog.Open("ScaleIn",GameString.GetString (Message.Common_msg.PROFILE_COMMENT_CONF), EX2D_DialogType.YESNO,(EX2D_DialogButtonType buttonType)=>{
						switch(buttonType)
						{					
							case EX2D_DialogButtonType.YES:
							case EX2D_DialogButtonType.OK:
								SendUpdateMessage(text);
								break;
							default:
								// Declining puts the keyboard text back to the stored appeal,
								// dropping the edit.
								keyboard.SetText(m_MyModel.appeal);
								break;
						}
					},null);
				}
			}
		});
	}
	/// <summary>
	/// Runs successCallback at once only if the player is age-verified and 13 or over. A verified
	/// player under that gets limitMessage. An unverified player gets the age dialog first; the ext
	/// data is then fetched again, and the callback runs if it now reports the player as verified
	/// and 13 or over.
	/// </summary>
	public void CheckInputAge(string limitMessage,MyExtModel myExtModel,System.Action successCallback)
	{
		if(myExtModel.isAgeAuthenticated)
		{
			
			if(myExtModel.is13thOver)
			{
				if(successCallback != null)
				{
					successCallback();
				}
			}
			else
			{
				Dialog.OKDialog(limitMessage,null);
			}
		}
		else
		{
			// The age dialog's button is ignored; ext data is fetched again whichever button
			// closes it.
			Dialog.AgeInputDialog( GameString.GetString(Message.Common_msg.REG_AGE_TITLE), (EX2D_DialogButtonType buttonType)=>{
				RequestMyExt((UserMyExtModel updatedUserMyExtModel) => 
					{
						if(updatedUserMyExtModel.myExt.isAgeAuthenticated && updatedUserMyExtModel.myExt.is13thOver)
						{
							if(successCallback != null)
							{
								successCallback();
							}
						}
						else
						{
							Dialog.OKDialog(limitMessage,null);
						}
					});
			});
		}
	}

	public override void OnOrientationChanged (OrientationManager.Orientation ori)
	{
		if(m_GuiClip != null)
		{
			m_GuiClip.Init();
		}

		// Only a scroller that was already cached is reset: it is moved back to zero and
		// re-initialised before scrolling restarts, so it scrolls from the start in the new
		// orientation.
		if(m_CacheScrollComment != null){
			m_CacheScrollComment.transform.localPosition = Vector3.zero;
			m_CacheScrollComment.Init();
			StartAppealScroll();
		}
		base.OnOrientationChanged (ori);
	}

	public void InvitationSucceed(string value)
	{
	}

	public void InvitationOwnerSucceed(string aCountString)
	{
	}

}
