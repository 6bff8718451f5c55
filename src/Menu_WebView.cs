/*
 * Shows a web page inside a panel and acts on the messages that page sends back. The Open methods
 * set the caption and a relative path, then OpenPanel leads to OnOpened, which builds the
 * WebViewObject, sets the cookies, loads the page and fits the margins to the current orientation.
 * OnWebViewEvent handles each message by its prefix: it can open mail or an external browser,
 * restore purchases, close the panel, switch background music for video playback, jump to another
 * menu, or open a friend or equipment detail screen. The friend detail path shares m_UserStatus,
 * m_BackFromChatTarget and OnDetailMenuClosed with the follow, unfollow and chat helpers. Leaving
 * through OnEscape or a goto jump destroys the web view.
 */
using UnityEngine;

/// <summary>
/// Menu_WebView
/// </summary>
public class Menu_WebView : EX2D_GUIController
{
	/// <summary>
	/// Cookie name under which OnOpened stores the native app version, so the loaded page can read
	/// it.
	/// </summary>
	const string COOKIE_KEY_VERSION = "apv";

	/// <summary>
	/// Set when a friend detail is opened from the page. The detail menu's close delegate calls it
	/// to reopen the news page or the return URL. ShowChatRoom clears it.
	/// </summary>
	System.Action OnDetailMenuClosed = null;

	/// <summary>
	/// Margins are fractions of the screen size. For example, a left value of 0.1 on a
	/// 1080-pixel-wide screen gives 108 pixels in OnOrientationChanged.
	/// </summary>
	public MarginSet WebViewViewportPortrait;

	public MarginSet WebViewViewportLandscape;

    public WebViewObject webViewObject;

	// Caption
	public TextMesh TextCaption = null;

	/// <summary>
	/// Relative path set by the Open methods. It must be set before OnOpened, which loads it
	/// through HTTP.CreateNonAjaxURL.
	/// </summary>
	string m_Url = string.Empty;
	/// <summary>
	/// Last /user/status response. GetUserFriend answers from it when the requested id matches.
	/// </summary>
	FriendStatusModel  m_UserStatus;
	/// <summary>
	/// Name of the menu to return to from chat. The frdetail branch resets it to empty, so
	/// ShowChatRoom falls back to Menu_Home.
	/// </summary>
	string m_BackFromChatTarget = string.Empty;
	/// <summary>
	/// Music playing when the panel opened. It is restored on close and when a video pauses or
	/// ends.
	/// </summary>
	BGMClips m_CurrentBGMId = BGMClips.TitleBgm;

	/// <summary>
	/// Open this as news
	/// </summary>
	public void OpenAsNews()
	{
		TextCaption.text = GameString.GetString( Message.Common_msg.NEWS );
		m_Url = "/news/show";
        OpenPanel();
	}

	/// <summary>
	/// Open this as news
	/// </summary>
	/// <param name='id'>
	/// Specified id.
	/// </param>
	public void OpenAsNews(int id)
	{
		TextCaption.text = GameString.GetString( Message.Common_msg.NEWS );
		// For example, id 12 gives "/news/show/id/12".
		m_Url = "/news/show/id/" + id;
        OpenPanel();
	}

	/// <summary>
	/// Open this as help
	/// </summary>
	public void OpenAsHelp()
	{
		TextCaption.text = GameString.GetString( Message.Common_msg.HELP );
		m_Url = "/help/list";
        OpenPanel();
	}
	
	/// <summary>
	/// Also used to return to a page after a detail screen. The url goes through
	/// HTTP.CreateNonAjaxURL in OnOpened, like the built-in paths.
	/// </summary>
	public void OpenURL(string url, string title)
	{
		TextCaption.text = title;
		m_Url = url;
		OpenPanel();
	}
	
	public override void OnOpened()
	{
        base.OnOpened();

        // Captured before any video playback can fade the music out, so it can be faded back in
        // later.
        m_CurrentBGMId = Sounds.I.CurrentBGMId;

        // Each open builds a new GameObject. DestroyWebview removes it again, so reopening does
        // not stack web views.
        var obj = new GameObject("WebViewObject");
        webViewObject = obj.AddComponent<WebViewObject>();
        webViewObject.Init(OnWebViewEvent);

        // Runs before LoadURL.
        webViewObject.EvaluateJS("var appVersion='" + NetworkNative.getNativeVersionName() + "';");

        // JavaScriptでCookieにアクセスする権限がアプリに無いので、アプリ起動時にCookieにアプリのバージョンを突っ込んでおくしかない。
        webViewObject.SetCookie(HTTP.GetHost(), COOKIE_KEY_VERSION, NetworkNative.getNativeVersionName());

		// ログイン済みならcpt cookieを登録
		if (CookieManager.HasCookie())
		{
			// The session cookie is passed only when a login cookie exists, so the page sees the
			// same login as the app.
			webViewObject.SetCookie(HTTP.GetHost(), CookieManager.I.getPtCookieName(), CookieManager.I.GetPtCookieValue());
		}

		webViewObject.LoadURL(HTTP.CreateNonAjaxURL(false, m_Url));
        webViewObject.SetVisibility(true);

        // Applies margins right away for the current mode, since an orientation change may not
        // occur while the panel is open.
        OnOrientationChanged(OrientationManager.I.CurrentMode);
	}
    

    public override void OnOrientationChanged(OrientationManager.Orientation orientation)
    {
        base.OnOrientationChanged( orientation );

        MarginSet set;

        // Every mode other than PORTRAIT uses the landscape margins.
        switch (orientation)
        {
            case OrientationManager.Orientation.PORTRAIT:
                set = WebViewViewportPortrait;
                break;

            default:
                set = WebViewViewportLandscape;
                break;
        }

        // Orientation events can arrive after DestroyWebview. In that case a margin set is chosen
        // but not applied.
        if (webViewObject == null)
        	return;
        
        // Pixel margins are truncated by the int cast.
        webViewObject.SetMargins((int)(set.left * Screen.width),
                                 (int)(set.top * Screen.height),
                                 (int)(set.right * Screen.width),
                                 (int)(set.bottom * Screen.height));

        // Runs after every margin change, including the first call from OnOpened right after
        // LoadURL.
        webViewObject.LoadURL("javascript:window.location.reload(false)");
    }
    
    protected override void OnUpdateSub()
    {
        base.OnUpdateSub();
    }

    public void UpdateLeftTime()
    {
    }

    /// <summary>
    /// Hides the view, then destroys the component and its GameObject. The null check makes a
    /// second call a no-op.
    /// </summary>
    void DestroyWebview()
    {
    	if (webViewObject != null)
    	{
	        webViewObject.SetVisibility(false);
	        Object.Destroy( webViewObject );
	        // Object.Destroy is deferred to the end of the frame, so webViewObject.gameObject is
	        // still reachable here.
	        Object.Destroy( webViewObject.gameObject );
	        webViewObject = null;
        }
    }

	/// <summary>
	/// Order: destroy the web view, restore the saved music, close the panel, then drop
	/// OnCloseCallback.
	/// </summary>
	public override void OnEscape() 
	{
		DestroyWebview();
		Sounds.I.FadeInBGM(m_CurrentBGMId, 0.5f);
		ClosePanel( "None" );
		OnCloseCallback = null;
    }

	public override void OnButtonPressed( EX2D_Button iButton )
	{
		base.OnButtonPressed( iButton );
		
		// Buttons are matched by GameObject name. Only "Close" is handled here; others go only to
		// the base class.
		switch( iButton.name )
		{
		case "Close":
			Sounds.I.PlayUISE( Sounds.I.UISE.Cancel, 1f, 1f );
			OnEscape();
			break;
		}
	}

	/// <summary>
	/// Prefixes are tested in order, the first match wins, and other messages are ignored. The
	/// closures in the open: branch capture news_id and ret_url.
	/// </summary>
	void OnWebViewEvent(string msg)
	{
		int news_id = -1;
		string ret_url = string.Empty;
		// Example: unescaped "mailto:x?body=y;extra" becomes "mailto:x?body=y", and "extra" goes
		// into the footer after the version line. With no ';' or "%3B" after "body", msg stays in
		// its original escaped form.
		if(msg.StartsWith("mailto:"))
		{
			string userAgent = NetworkNative.getDefaultUserAgent();
			string appVersion = GameString.GetString("SYS_APP_VERSION") + NetworkNative.getNativeVersionName();
			string body = WWW.UnEscapeURL (msg);
			int bodyIndex = body.IndexOf("body");
			int length = bodyIndex < 0 ? -1 : body.IndexOf(";", bodyIndex);
			if (length < 0 && bodyIndex >= 0)
				length = body.IndexOf("%3B", bodyIndex);
			
			// If the separator is the last character, Substring(length + 1) yields an empty
			// string.
			if ((length >= 0) && body.Length > length)
			{
				appVersion = appVersion + "\n" + body.Substring(length + 1);
				msg = body.Substring(0, length);
			}
			
			// The footer is escaped so its line breaks survive inside the mail URL.
			string emailAddSub = System.Uri.EscapeDataString("\n\n\n-----\n" + GameString.GetString(Message.Common_msg.FORGET_MAIL_NOTICE) + "\n" + userAgent + "\n" + appVersion);
			msg = msg + emailAddSub;
			
			Application.OpenURL(msg);
		}
		else if (msg.StartsWith ("browser:"))
		{
			// ブラウザアプリを起動
			string url = msg.Replace("browser:", string.Empty);
			Application.OpenURL (url);
		}
		else if (msg.StartsWith ("restorePurchasedItem:"))
		{
			// フォトブック購入品のリストア
			string append_param = msg.Replace("restorePurchasedItem:", string.Empty);
			// Only exactly "1" requests subscription restore. Any other text, including empty,
			// gives false.
			bool restore_subscription = append_param.Equals("1")?true:false;
			
			Native.RestorePurchasedItem(restore_subscription);
		}
		else if(msg.StartsWith("closewindow"))
		{
			Sounds.I.PlayUISE( Sounds.I.UISE.Cancel, 1f, 1f );
			OnEscape();
		}
		else if(msg.StartsWith("youtube:"))
		{
			Debug.Log ("[Menu_WebView] callback youtube state changed : " + msg);
			string youtube_msg = msg.Replace("youtube:", string.Empty);
			
			// State names other than these three are ignored. "playing" fades the music out;
			// "paused" and "ended" fade the saved track back in.
			switch(youtube_msg)
			{
			case "playing":
				Sounds.I.FadeOutBGM(0.5f, null, true);
				break;
				
			case "paused":
				Sounds.I.FadeInBGM(m_CurrentBGMId, 0.5f);
				break;

			case "ended":
				Sounds.I.FadeInBGM(m_CurrentBGMId, 0.5f);
				break;
			}
		}
		else if(msg.StartsWith("goto:"))
		{
			string goto_msg = msg.Replace("goto:", string.Empty);
			
			// An unknown target leaves this null, so nothing is closed or destroyed.
			System.Action goto_target = null;
			
			switch(goto_msg)
			{
			case "gacha":
				goto_target = () =>
				{
					// Only the gacha jump passes a background scene. The other targets pass null.
					GUIBgManager.I.Transition(this, GUIManager.GetMenu<Menu_Gacha>(), () => {}, () => {}, GUIBgManager.GachaScene, false, true);
				};
				break;
				
			case "event":
				goto_target = () =>
				{
					Menu_Quest menu = GUIManager.GetMenu<Menu_Quest>();
					menu.SetTargetPage(Menu_Quest.Page.SPECIAL_DUNGEONS);
					GUIBgManager.I.Transition(this, menu, () => {}, () => {}, null, false, true);
				};
				break;
				
			case "multi":
				goto_target = () =>
				{
					Menu_LobbySelect menu = GUIManager.GetMenu<Menu_LobbySelect>();
					GUIBgManager.I.Transition(this, menu, () => {}, () => {}, null, false, true);
				};
				break;
			}

            // The transition starts first. Then the close callback is dropped, the web view is
            // destroyed, and menus that may lie underneath are closed.
            if( goto_target != null )
            {
				goto_target();
				OnCloseCallback = null;
				DestroyWebview();
                CloseMenu<Menu_Title>();
                CloseMenu<Menu_Opening>();
                CloseMenu<Menu_Home>();
                CloseMenu<Menu_Model>();
                CloseMenu<Menu_Header>();
				
				// Menu_Quest is kept only for "event", because it is that jump's destination.
				if (!goto_msg.Contains("event"))
	                CloseMenu<Menu_Quest>();
            }
		}
		else if(msg.StartsWith("open:"))
		{
			// Example: "open:frdetail:123:45" splits into ["open","frdetail","123","45"]. param[3]
			// holds only the text up to the next colon.
			string[] param = msg.Split(':');
			string action = param[1];
			switch(action)
			{
				case "frdetail":
					// A non-integer id becomes -1. Only positive ids load a friend.
					int foid = 0;
					if (!int.TryParse(param[2], out foid))
						// ユーザIDが無い時はスルー
						foid = -1;
					
					// The optional fourth part is read as a news id when it is an integer, and as
					// a return URL otherwise.
					if (param.Length >= 4)
					{
						if (!int.TryParse(param[3], out news_id))
						{
							news_id = -1;
							ret_url = param[3];
						}
					}
					
					// The web view is closed before the detail opens. The page comes back only
					// through OnDetailMenuClosed.
					OnEscape();
					m_BackFromChatTarget = string.Empty;
					if (foid > 0) {
						// The friend can be null after an error or a missing status. The detail
						// still opens, with both follow flags false.
						GetUserFriend (foid, (friend) => {
							bool isFollowed = false;
							bool isFollowing = false;
							
							if (friend != null) {
								isFollowed = IsFollowed (friend);
								isFollowing = IsFollowing(friend);
							}

							var menu = GUIManager.GetMenu<Menu_FriendDetail>();
							
							menu.SetFriendInfo(friend, isFollowing, isFollowed);
							menu.OpenPanel("None", true);
							menu.SetDelegates(AgeCheckWrapperForOnSendMessageRequested, OnFollowRequested, OnUnfollowRequested, () => 
							{
								if (OnDetailMenuClosed != null)	
								{
									OnDetailMenuClosed();
								}
							});
							
							// The close delegate reads this field when it runs, not when it is
							// set, so this assignment is the one that takes effect.
							OnDetailMenuClosed = () => 
							{
								if (news_id >= 0)
									OpenAsNews(news_id);
								else if (!System.String.IsNullOrEmpty(ret_url))
									OpenURL(ret_url, GameString.GetString(Message.Common_msg.NEWS));
							};
						});
					}
					break;
					
				// 装備画面
				case "eqdetail":
					// Expects "open:eqdetail:<equipId>:<return>". Without the fourth part, no
					// equipment is shown and the panel returns at once.
					if (param.Length >= 4)
					{
						if (!int.TryParse(param[3], out news_id))
						{
							news_id = -1;
							ret_url = param[3];
						}
					}

					OnEscape();

					// Shared by the failure paths and the detail close. If there is neither a news
					// id nor a URL, nothing reopens.
					System.Action OnCloseAction = () => {
						if (news_id >= 0)
							OpenAsNews(news_id);
						else if (!System.String.IsNullOrEmpty(ret_url))
							OpenURL(ret_url, GameString.GetString(Message.Common_msg.NEWS));
					};
					
					if (param.Length >= 4)
					{
						int equip_id = 0;
						if (int.TryParse(param[2], out equip_id))
						{
							// 装備情報取得
							Singleton<HTTPRequest2>.I.RequestAPI<EquipmentShowDetailModel>("/equipment/detail",
							                                                               HTTP.MakePostParams2(new string[] { "id", equip_id.ToString() }),
							                                                               
							                                                               (result) =>
							{
								// On an API error no detail is shown and the return action runs
								// immediately.
								if (result.IsError())
								{
									OnCloseAction();
								}
								else
								{
									EquipmentModel equipment = result.equip;
									
									var menu = GUIManager.GetMenu<Menu_EquipmentDetail> ();
									
									menu.SetEquipmentInfoAsMaxLevel(this, equipment);
									
									menu.OpenPanel("None", true);
									menu.OnCloseCallback = () => 
									{
										OnCloseAction();
									};
								}
							}, null, false);
						}
						else
						{
							OnCloseAction();
						}
					}
					else
					{
						OnCloseAction();
					}
					break;
			}
		}
	}

	/// <summary>
	/// Menus that GUIManager does not return are skipped.
	/// </summary>
	void CloseMenu<T>() where T : EX2D_GUIController
	{
		T menu = GUIManager.GetMenu<T>();
		if (menu != null)
			menu.ClosePanel( "None" );
	}

    /// <summary>
    /// successCallback runs only when age is authenticated and is13thOver holds. Unauthenticated
    /// users get the age dialog, then RequestMyExt refetches and rechecks. Every other case shows
    /// limitMessage.
    /// </summary>
    private void CheckInputAge(string limitMessage, MyExtModel myExtModel, System.Action successCallback)
    {
        if (myExtModel.isAgeAuthenticated)
        {
            if (!myExtModel.is13thOver)
            {
                Dialog.OKDialog(limitMessage, null);
            }
            else
            {
                if (successCallback != null)
                {
                    successCallback();
                }
            }
        }
        else
        {
            // The dialog's buttonType is not checked. Fresh data decides the result.
            Dialog.AgeInputDialog(GameString.GetString(Message.Common_msg.REG_AGE_TITLE), (buttonType) =>
            {
                RequestMyExt((updatedUserMyExtModel) => {
                    if (updatedUserMyExtModel.myExt.isAgeAuthenticated && updatedUserMyExtModel.myExt.is13thOver)
                    {
                        if (successCallback != null)
                        {
                            successCallback();
                        }
                    }
                    else
                    {
                        Dialog.OKDialog(limitMessage, null);
                    }
                });

            });
        }
    }

    /// <summary>
    /// By these checks, status 3 means both directions, 1 means following only, 2 means followed
    /// only, and 0 means neither.
    /// </summary>
    private bool IsFollowed(FriendModel friend)
    {
        return friend.followStatus == 3 || friend.followStatus == 2;
    }

    private bool IsFollowing(FriendModel friend)
    {
        return friend.followStatus == 3 || friend.followStatus == 1;
    }

    /// <summary>
    /// A cached response with a null status returns null before targetId is compared.
    /// </summary>
    private void GetUserFriend(int targetId, System.Action<FriendModel> onComplete)
    {
        if (m_UserStatus != null)
        {
            if (m_UserStatus.status == null)
            {
                onComplete(null);
                return;
            }
            
            if (m_UserStatus.status.id == targetId)
            {
                onComplete(m_UserStatus.status);
                return;
            }
        }
        
        // The connecting indicator stays visible until the response arrives.
        GUIManager.I.DispConnecting(true);
        Singleton<HTTPRequest2>.I.RequestAPI<FriendStatusModel>("/user/status",
                                                                HTTP.MakePostParams2(new string[] { "id", targetId.ToString () } ),
                                                                (result) =>
                                                                {
            GUIManager.I.DispConnecting(false);
            if (result.IsError())
            {
                // The error is reported through LoadingErrorOccured, then the caller receives
                // null.
                LoadingErrorOccured(result);
                onComplete(null);
                return;
            }
            
            // The cache is replaced even when its status is null.
            m_UserStatus = result;
            if (m_UserStatus.status == null)
            {
                onComplete(null);
                return;
            }
            
            onComplete(m_UserStatus.status);
        }, null, false);
    }

    private void RequestFollowFriend(FriendModel friendModel, System.Action onRequestSucceeded)
    {
        GUIManager.I.DispConnecting(true);
        Singleton<HTTPRequest2>.I.RequestAPI<FollowModel>("/friend/follow",
                                                          HTTP.MakePostParams2(new string[] { "id", friendModel.id.ToString() }),
                                                          (response) => 
                                                          {
            GUIManager.I.DispConnecting(false);
            
            // The local user data is updated before the error code is checked.
            if (response.my != null)
                LocalCacheManager.I.My.Update(new UserMyModel(response.my));
            
            // The success sound plays only for follow, after onRequestSucceeded.
            OperateFriendResponse(response, () => 
                                  {
                if( onRequestSucceeded != null )
                    onRequestSucceeded();
                
                Sounds.I.PlayUISE(Sounds.I.UISE.RewardNotice, 1f, 1f);
            }, null);
        }, null, false);
    }

    private void RequestUnfollowFriend(FriendModel friendModel, System.Action onRequestSucceeded)
    {
        GUIManager.I.DispConnecting(true);
        Singleton<HTTPRequest2>.I.RequestAPI<UnfollowModel>("/friend/unfollow",
                                                            HTTP.MakePostParams2(new string[] { "id", friendModel.id.ToString() }),
                                                            (response) => 
                                                            {
            GUIManager.I.DispConnecting(false);
            
            if (response.my != null)
                LocalCacheManager.I.My.Update(new UserMyModel(response.my));
            
            OperateFriendResponse(response, onRequestSucceeded, null);
        }, null, false);
    }

    /// <summary>
    /// ERR_OK runs onSuccess. Any other code shows an error dialog and runs onFail right away,
    /// without waiting for the dialog. ERR_UNKNOWN returns to the title once the dialog calls back.
    /// </summary>
    private void OperateFriendResponse(IErrorResponseModel response, System.Action onSuccess, System.Action onFail = null)
    {
        var errorCode = response.GetErrorCode();
        switch (errorCode) {
        case ErrorCode.ERR_OK:
            {
                if (onSuccess != null)
                    onSuccess();
                break;
            }
            
        default:
            {
                Dialog.ErrorDialog(response, (errCode) => {
                    if (errCode == ErrorCode.ERR_UNKNOWN)
                    {
                        ReturnTitle(null);
                    }
                });

                if (onFail != null)
                    onFail();
                break;
            }
        }
    }

    /// <summary>
    /// Refreshes the detail menu that is already open with the new follow flags.
    /// </summary>
    private void UpdateDetail(FriendModel friendModel, bool isFollowing, bool isFollowed)
    {
        var menu = GUIManager.GetMenu<Menu_FriendDetail>();
        menu.SetFriendInfo(friendModel, isFollowing, isFollowed);
        menu.UpdateViews();
    }

    /// <summary>
    /// Fetches fresh extended user data on every send attempt before the age check.
    /// </summary>
    private void AgeCheckWrapperForOnSendMessageRequested(FriendModel friendMode)
    {

        RequestMyExt((userMyExtModel) => {
            Debug.Log("userMyExtModel.myExt.isAgeAuthenticated : " + userMyExtModel.myExt.isAgeAuthenticated);
            CheckInputAge(GameString.GetString(Message.Common_msg.AGELIMIT_INPUT_MSG), userMyExtModel.myExt, () =>
            {
                OnSendMessageRequested(friendMode);
            });
        });
    }

    private void OnSendMessageRequested(FriendModel friendModel)
    {
        // can not send message because the friend not followed you.
        if (friendModel.followStatus != 3)
            return;
        
        ShowChatRoom(friendModel);
    }

    private void OnFollowRequested(FriendModel friendModel)
    {
        // 既にフォローしている場合
        if (friendModel.followStatus == 3 || friendModel.followStatus == 1)
            return;
        
        RequestFollowFriend(friendModel, () => 
                            {
            // Examples: 0 becomes 1 (following only), and 2 becomes 3 (both).
            friendModel.followStatus = friendModel.followStatus != 0 ? 3 : 1;
            UpdateDetail(friendModel, IsFollowing(friendModel), IsFollowed(friendModel));
        });
    }

    private void OnUnfollowRequested(FriendModel friendModel)
    {
        // 既にフォローしていない場合
        if (friendModel.followStatus == 0 || friendModel.followStatus == 2)
            return;
        
        RequestUnfollowFriend(friendModel, () => 
                              {
            // Examples: 3 becomes 2 (followed only), and 1 becomes 0.
            friendModel.followStatus = friendModel.followStatus != 3 ? 0 : 2;
            UpdateDetail(friendModel, IsFollowing(friendModel), IsFollowed(friendModel));
        });
    }

    private void ShowChatRoom(FriendModel friendModel)
    {
        var detailMenu = GUIManager.GetMenu<Menu_FriendDetail>();
        detailMenu.CloseFriendDetail();

        var menu = GUIManager.GetMenu<Menu_ChatRoom>();
        menu.SetFriendInfo(friendModel.chara, friendModel.id);
        // Menu_Home is the default back target. A menu named by m_BackFromChatTarget replaces it
        // when GUIManager finds one.
        EX2D_GUIController menuBack = GUIManager.GetMenu<Menu_Home> ();

        if (!string.IsNullOrEmpty (m_BackFromChatTarget))
        {
            EX2D_GUIController led = GUIManager.GetMenu(m_BackFromChatTarget);
            if (led != null)
            {
                menuBack = led;
            }
        }
        menu.SetMenuToBack(menuBack.GetType());

        // The transition closes the menus that may lie under the chat, using the "bg_02"
        // background.
        GUIBgManager.I.Transition (
            this, menu, 
            () => 
            {
                CloseMenu<Menu_Title>();
                CloseMenu<Menu_Opening>();
                CloseMenu<Menu_Home>();
                CloseMenu<Menu_Model>();
                CloseMenu<Menu_Header>();
                CloseMenu<Menu_LobbySelect>();
            }, 
            () => {}, 
            "bg_02",
            false,
            true);

        // Cleared so the news page or return URL is no longer reopened by this detail.
        OnDetailMenuClosed = null;
    }
}
