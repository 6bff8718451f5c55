/*
 * Base for the friend list menus. Subclasses supply the API path, footer key and empty-list text,
 * report the count, and decide what selection, chat, follow and unfollow do. LoadAPIData runs
 * Initialize, then RequestAndCacheModels fetches /user/my and then the subclass's page of friends,
 * caching both along with the count, max and mode. OnOpened draws everything through ShowViews and
 * sets up the footer, and page changes and removals reload through the same request before
 * redrawing. Follow and unfollow post to the server, refresh the cached user data, and run the
 * subclass callback only when the response carries no error code.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class Menu_FriendListBase : EX2D_GUIController
{
    /// <summary>
    /// Extra query text placed before page= when non-empty; it is empty by default, so the plain
    /// path is used.
    /// </summary>
    protected string addRequestParam = string.Empty;
    [SerializeField]
    private PrefabLocator _friendScrollViewLocator;
    [SerializeField]
    private PrefabLocator _friendCounterWindowLocator;
    [SerializeField]
    private PrefabLocator _pagingOperatorLocator;
    [SerializeField]
    private PrefabLocator _uIAdviceCharacterWindowLocator;
    private MyModel m_MyModel;
    private FriendsModel m_FriendsModel;
    /// <summary>
    /// Filled through RequestFriendCountImpl. ShowViews and subclasses read it to detect the
    /// no-friend state.
    /// </summary>
    protected int m_FriendCount;
    private int m_FriendCountMax;
    private FriendCounterWindow.MODE m_Mode;
    /// <summary>
    /// Set while a list, follow or unfollow request is out. OnPageChanged ignores page changes
    /// while it holds.
    /// </summary>
    private bool isConnecting;
    private static Dictionary<string, int> buttonNameSwitchMap;

    /// <summary>
    /// Each view is looked up through its PrefabLocator on every access.
    /// </summary>
    protected FriendScrollView friendScrollView
    {
        get
        {
            return this._friendScrollViewLocator.GetInstance<FriendScrollView>();
        }
    }

    private FriendCounterWindow friendCounterWindow
    {
        get
        {
            return this._friendCounterWindowLocator.GetInstance<FriendCounterWindow>();
        }
    }

    protected UIPagingOperator pagingOperator
    {
        get
        {
            return this._pagingOperatorLocator.GetInstance<UIPagingOperator>();
        }
    }

    private UIAdviceCharacterWindow uIAdviceCharacterWindow
    {
        get
        {
            return this._uIAdviceCharacterWindowLocator.GetInstance<UIAdviceCharacterWindow>();
        }
    }

    protected abstract string GetFriendModelAPIString();

    protected abstract string GetFooterKey();

    protected abstract string GetNoFriendAdviceString();

    /// <summary>
    /// Called from LoadAPIData before each data request. Scroll view selection is routed to the
    /// subclass's OnFriendSelected and page changes to OnPageChanged.
    /// </summary>
    protected virtual void Initialize()
    {
        this.friendScrollView.Init();
        this.friendScrollView.SetParentController(this);
        this.friendScrollView.ButtonSelectPressed = new Action<FriendModel>(this.OnFriendSelected);
        this.pagingOperator.Init();
        this.pagingOperator.PageChanged += new Action<int>(this.OnPageChanged);
        this.uIAdviceCharacterWindow.Init();
        this.isConnecting = false;
    }

    /// <summary>
    /// Subclasses call the delegate with count, max and mode; the delegate from
    /// RequestAndCacheModels stores them in m_FriendCount, m_FriendCountMax and m_Mode.
    /// </summary>
    protected abstract void RequestFriendCountImpl(FriendsModel friendsModel, MyModel myModel, Menu_FriendListBase.FriendCountRequestDelegate friendCountRequest);

    /// <summary>
    /// Needs m_FriendsModel loaded. A count of zero or less shows the subclass's advice text and
    /// calls OnNoFriendDetected; otherwise the advice window is hidden.
    /// </summary>
    protected virtual void ShowViews(bool withAnimation)
    {
        this.friendCounterWindow.SetFriendCount(this.m_FriendCount, this.m_FriendCountMax, this.m_Mode);
        this.friendScrollView.SetFriends(this.m_FriendsModel.friends, withAnimation);
        this.pagingOperator.SetPages(this.m_FriendsModel.page, this.m_FriendsModel.pages);
        if (this.m_FriendCount <= 0)
        {
            this.uIAdviceCharacterWindow.SetText(this.GetNoFriendAdviceString(), false);
            this.uIAdviceCharacterWindow.Show();
            this.OnNoFriendDetected();
        }
        else
        {
            this.uIAdviceCharacterWindow.Hide();
        }
    }

    protected override void LoadAPIData()
    {
        this.Initialize();
        // m_ConnectCount rises before the request and m_LoadSuccessCount only once the request
        // chain completes, so the two match only on success.
        this.m_ConnectCount++;
        this.RequestAndCacheModels(0, delegate
        {
            this.m_LoadSuccessCount++;
        });
    }

    protected override void OnLoadedData()
    {
    }

    /// <summary>
    /// Default failure handling returns to home; subclasses may override it.
    /// </summary>
    protected override bool OnLoadDataFailed()
    {
        this.ShowHome(null, true);
        return true;
    }

    public override void OnOpened()
    {
        base.OnOpened();
        // Drawn with animation on open, using the models cached by the load.
        this.ShowViews(true);
        GUIManager.OpenFooter(this, LayerMaskDef.GUIOverClip, new Action(this.OnBackButtonPressed), this.GoHome());
        // A null or empty key leaves the footer key as it was.
        if (!string.IsNullOrEmpty(this.GetFooterKey()))
        {
            GUIManager.SetFooterKey(this.GetFooterKey());
        }
    }

    public override void OnClosed()
    {
        // Drops the selection handler so a closed list no longer reacts to taps.
        this.friendScrollView.ButtonSelectPressed = null;
        base.OnClosed();
    }

    public override void OnButtonPressed(EX2D_Button iButton)
    {
        string name = iButton.name;
        if (name != null)
        {
            if (Menu_FriendListBase.buttonNameSwitchMap == null)
            {
                Menu_FriendListBase.buttonNameSwitchMap = new Dictionary<string, int>(0);
            }
            int num;
            if (Menu_FriendListBase.buttonNameSwitchMap.TryGetValue(name, out num))
            {
            }
        }
    }

    protected override bool OnTouchBegan(Vector3 inputPosition)
    {
        return base.OnTouchBegan(inputPosition);
    }

    protected override bool OnTouchMoved(Vector3 inputPosition, Vector3 deltaPosition)
    {
        // Drag input goes to the scroll view as well as to the base handler.
        this.friendScrollView.OnTouchMoved(inputPosition, deltaPosition);
        return base.OnTouchMoved(inputPosition, deltaPosition);
    }

    protected override bool OnTouchEnded(Vector3 inputPosition)
    {
        return base.OnTouchEnded(inputPosition);
    }

    public override void OnEscape()
    {
        this.OnBackButtonPressed();
    }

    /// <summary>
    /// Default back action: a background transition from this menu to the pub, with empty
    /// callbacks.
    /// </summary>
    public virtual void OnBackButtonPressed()
    {
        Singleton<GUIBgManager>.I.Transition(this, GUIManager.GetMenu<Menu_Pub>(false), delegate
        {
        }, delegate
        {
        }, "bg_02", true, true);
    }

    /// <summary>
    /// Footer home action: show home, then close this menu. Subclasses may return null instead.
    /// </summary>
    protected virtual Action GoHome()
    {
        return delegate
        {
            this.ShowHome(delegate
            {
                this.Close("None");
            }, false);
        };
    }

    public override void OnOrientationChanged(OrientationManager.Orientation orientation)
    {
        base.OnOrientationChanged(orientation);
    }

    /// <summary>
    /// Two chained requests: /user/my first, then the friends page. onRequestFinished runs only
    /// when both succeed, or right after /user/my when the API path is null or empty. On a friends
    /// error LoadingErrorOccured handles it and the callback never runs.
    /// </summary>
    private void RequestAndCacheModels(int page, Action onRequestFinished)
    {
        this.isConnecting = true;
        Singleton<HTTPRequest2>.I.RequestAPI<UserMyModel>("/user/my", delegate (UserMyModel mymodel)
        {
            // A /user/my error stops here, before anything is cached.
            if (this.ReturnTitleWhenErrorOccured(mymodel, null))
            {
                return;
            }
            this.m_MyModel = mymodel.my;
            if (string.IsNullOrEmpty(this.GetFriendModelAPIString()))
            {
                if (onRequestFinished != null)
                {
                    onRequestFinished();
                }
                return;
            }
            // Example: for /friend/list and page 3 this is /friend/list?page=3; with
            // addRequestParam "a=b" it becomes /friend/list?a=b&page=3.
            string apiPath = this.GetFriendModelAPIString() + "?page=" + page;
            if (!string.IsNullOrEmpty(this.addRequestParam))
            {
                apiPath = this.GetFriendModelAPIString() + "?" + this.addRequestParam + "&page=" + page;
            }
            Singleton<HTTPRequest2>.I.RequestAPI<FriendsModel>(apiPath, delegate (FriendsModel friends)
            {
                if (!friends.IsError())
                {
                    this.m_FriendsModel = friends;
                    // The subclasses here call the delegate at once (Menu_FriendSearch not at
                    // all), so the count fields are current before onRequestFinished runs.
                    this.RequestFriendCountImpl(this.m_FriendsModel, this.m_MyModel, delegate (int count, int max, FriendCounterWindow.MODE mode)
                    {
                        this.m_FriendCount = count;
                        this.m_FriendCountMax = max;
                        this.m_Mode = mode;
                    });
                    this.isConnecting = false;
                    if (onRequestFinished != null)
                    {
                        onRequestFinished();
                    }
                }
                else
                {
                    this.LoadingErrorOccured(friends);
                }
            }, null, false);
        }, null, false);
    }

    /// <summary>
    /// Opens Menu_FriendDetail and routes its chat, follow, unfollow and close actions back here,
    /// with chat going through the age check first. List input stays off until OnDetailMenuClosed.
    /// </summary>
    protected void ShowDetail(FriendModel friendModel, bool isFollowing, bool isFollowed)
    {
        Menu_FriendDetail menu = GUIManager.GetMenu<Menu_FriendDetail>(false);
        menu.SetFriendInfo(friendModel, isFollowing, isFollowed);
        menu.OpenPanel("None", true);
        menu.SetDelegates(new Action<FriendModel>(this.AgeCheckWrapperForOnSendMessageRequested), new Action<FriendModel>(this.OnFollowRequested), new Action<FriendModel>(this.OnUnfollowRequested), new Action(this.OnDetailMenuClosed));
        this.friendScrollView.EnableFriendModels(false);
    }

    /// <summary>
    /// Refreshes a detail menu that is already open without reopening it.
    /// </summary>
    protected void UpdateDetail(FriendModel friendModel, bool isFollowing, bool isFollowed)
    {
        Menu_FriendDetail menu = GUIManager.GetMenu<Menu_FriendDetail>(false);
        menu.SetFriendInfo(friendModel, isFollowing, isFollowed);
        menu.UpdateViews();
    }

    /// <summary>
    /// Closes the detail menu, gives the chat room this menu's concrete type as its back target,
    /// then transitions to the chat room.
    /// </summary>
    protected void ShowChatRoom(FriendModel friendModel)
    {
        Menu_FriendDetail menu = GUIManager.GetMenu<Menu_FriendDetail>(false);
        menu.CloseFriendDetail();
        Menu_ChatRoom chatRoom = GUIManager.GetMenu<Menu_ChatRoom>(false);
        chatRoom.SetFriendInfo(friendModel.chara, friendModel.id);
        chatRoom.SetMenuToBack(base.GetType());
        Singleton<GUIBgManager>.I.Transition(this, chatRoom, delegate
        {
        }, delegate
        {
        }, "bg_02", true, true);
    }

    /// <summary>
    /// Shows the connecting indicator while posting the id. On any response it hides the indicator
    /// and stores the returned user data if present; on success it runs the callback and plays the
    /// reward sound.
    /// </summary>
    protected void RequestFollowFriend(FriendModel friendModel, Action onRequestSucceeded)
    {
        this.isConnecting = true;
        Singleton<GUIManager>.I.DispConnecting(true, false, LayerMaskDef.Default);
        Singleton<HTTPRequest2>.I.RequestAPI<FollowModel>("/friend/follow", HTTP.MakePostParams2(new string[]
        {
            "id",
            friendModel.id.ToString()
        }), delegate (FollowModel response)
        {
            this.isConnecting = false;
            Singleton<GUIManager>.I.DispConnecting(false, false, LayerMaskDef.Default);
            if (response.my != null)
            {
                Singleton<LocalCacheManager>.I.My.Update(new UserMyModel(response.my));
            }
            this.OperateFriendResponse(response, delegate
            {
                if (onRequestSucceeded != null)
                {
                    onRequestSucceeded();
                }
                Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.RewardNotice, 1f, 1f);
            }, null);
        }, null, false);
    }

    /// <summary>
    /// Same flow as RequestFollowFriend, without the sound.
    /// </summary>
    protected void RequestUnfollowFriend(FriendModel friendModel, Action onRequestSucceeded)
    {
        this.isConnecting = true;
        Singleton<GUIManager>.I.DispConnecting(true, false, LayerMaskDef.Default);
        Singleton<HTTPRequest2>.I.RequestAPI<UnfollowModel>("/friend/unfollow", HTTP.MakePostParams2(new string[]
        {
            "id",
            friendModel.id.ToString()
        }), delegate (UnfollowModel response)
        {
            this.isConnecting = false;
            Singleton<GUIManager>.I.DispConnecting(false, false, LayerMaskDef.Default);
            if (response.my != null)
            {
                Singleton<LocalCacheManager>.I.My.Update(new UserMyModel(response.my));
            }
            this.OperateFriendResponse(response, onRequestSucceeded, null);
        }, null, false);
    }

    /// <summary>
    /// Closes the detail and reloads the current page. If that page held one entry or fewer, the
    /// previous page is requested instead: removing the only friend on page 2 reloads page 1.
    /// </summary>
    protected void RemoveFriendFromList(FriendModel friendModel)
    {
        Menu_FriendDetail menu = GUIManager.GetMenu<Menu_FriendDetail>(false);
        menu.CloseFriendDetail();
        int currentPage = this.pagingOperator.currentPage;
        if (this.m_FriendsModel.friends.Count <= 1)
        {
            currentPage--;
        }
        Singleton<GUIManager>.I.DispConnecting(true, false, LayerMaskDef.Default);
        this.RequestAndCacheModels(currentPage, delegate
        {
            Singleton<GUIManager>.I.DispConnecting(false, false, LayerMaskDef.Default);
            // Scroll resets and the redraw skips animation.
            this.friendScrollView.ResetPosition();
            this.ShowViews(false);
        });
    }

    /// <summary>
    /// Does nothing when the status already matches; otherwise it changes the model in place and
    /// redraws without animation.
    /// </summary>
    protected void UpdateFollowStatus(FriendModel friendModel, FOLLOW_STATUS resultStatus)
    {
        if (friendModel.followStatus == (int)resultStatus)
        {
            return;
        }
        friendModel.followStatus = (int)resultStatus;
        this.ShowViews(false);
    }

    /// <summary>
    /// Hook that ShowViews calls when the count is zero or less; empty by default.
    /// </summary>
    protected virtual void OnNoFriendDetected()
    {
    }

    /// <summary>
    /// Fetches the extended user data before every chat, then leaves it to CheckInputAge whether
    /// OnSendMessageRequested runs.
    /// </summary>
    private void AgeCheckWrapperForOnSendMessageRequested(FriendModel friendMode)
    {
        this.RequestMyExt(delegate (UserMyExtModel userMyExtModel)
        {
            Debug.Log("userMyExtModel.myExt.isAgeAuthenticated : " + userMyExtModel.myExt.isAgeAuthenticated);
            this.CheckInputAge(GameString.GetString(Message.Common_msg.AGELIMIT_INPUT_MSG, -1), userMyExtModel.myExt, delegate
            {
                this.OnSendMessageRequested(friendMode);
            });
        }, false);
    }

    /// <summary>
    /// Chat goes ahead only for an age-authenticated user with is13thOver set. An authenticated
    /// user without it gets the limit dialog. An unauthenticated user gets the age input dialog,
    /// then a refetch, and the same test runs on the new data.
    /// </summary>
    private void CheckInputAge(string limitMessage, MyExtModel myExtModel, Action successCallback)
    {
        if (myExtModel.isAgeAuthenticated)
        {
            if (!myExtModel.is13thOver)
            {
                Dialog.OKDialog(limitMessage, null);
            }
            else if (successCallback != null)
            {
                successCallback();
            }
        }
        else
        {
            Dialog.AgeInputDialog(GameString.GetString(Message.Common_msg.REG_AGE_TITLE, -1), delegate
            {
                this.RequestMyExt(delegate (UserMyExtModel updatedUserMyExtModel)
                {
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
                }, false);
            }, null);
        }
    }

    /// <summary>
    /// Re-enables list input and this controller once the detail menu has closed.
    /// </summary>
    private void OnDetailMenuClosed()
    {
        this.friendScrollView.EnableFriendModels(true);
        base.ControllerEnabled = true;
    }

    private void OnPageChanged(int page)
    {
        // A page change during a request is ignored, not queued.
        if (this.isConnecting)
        {
            return;
        }
        Singleton<GUIManager>.I.DispConnecting(true, false, LayerMaskDef.Default);
        this.RequestAndCacheModels(page, delegate
        {
            Singleton<GUIManager>.I.DispConnecting(false, false, LayerMaskDef.Default);
            this.friendScrollView.ResetPosition();
            // Unlike removal, this redraw animates.
            this.ShowViews(true);
        });
    }

    protected abstract void OnFriendSelected(FriendModel friendModel);

    protected abstract void OnSendMessageRequested(FriendModel friendModel);

    protected abstract void OnFollowRequested(FriendModel friendModel);

    protected abstract void OnUnfollowRequested(FriendModel friendModel);

    /// <summary>
    /// Any error code other than NONE shows the error dialog, runs onFail and skips onSuccess.
    /// ERR_UNKNOWN also returns to the title after the dialog.
    /// </summary>
    private void OperateFriendResponse(IErrorResponseModel response, Action onSuccess, Action onFail = null)
    {
        ErrorCode responseErrorCode = response.GetErrorCode();
        if (responseErrorCode != ErrorCode.NONE)
        {
            Dialog.ErrorDialog(response, delegate (ErrorCode errorCode)
            {
                if (errorCode == ErrorCode.ERR_UNKNOWN)
                {
                    base.ReturnTitle(null);
                }
            });
            if (onFail != null)
            {
                onFail();
            }
            return;
        }
        if (onSuccess != null)
        {
            onSuccess();
        }
    }

    /// <summary>
    /// Signature of the callback that RequestFriendCountImpl receives.
    /// </summary>
    public delegate void FriendCountRequestDelegate(int currentCount, int maxCount, FriendCounterWindow.MODE mode);
}
