/*
 * Shows a paged list of incoming Facebook requests that the player can check and accept, with
 * buttons to send stamina requests and gifts. Loading runs Initialize and then
 * RequestAndCacheModels for page 0. That method fetches the user's own data before the friend list
 * and caches both models. ShowViews later draws the cached list into the scroll view, paging
 * control and advice window, and page changes and accepts go back through RequestAndCacheModels
 * and redraw. The isConnecting flag is shared by these paths, so a page change or accept is
 * ignored while a request is in flight.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Menu_FacebookList : EX2D_GUIController
{
    [SerializeField]
    private PrefabLocator _facebookRequestScrollViewLocator;

    [SerializeField]
    private PrefabLocator _pagingOperatorLocator;

    [SerializeField]
    private PrefabLocator _uIAdviceCharacterWindowLocator;

    [SerializeField]
    private EX2D_Button buttonRequest;

    [SerializeField]
    private EX2D_Button buttonGift;

    [SerializeField]
    private EX2D_Button buttonAllCheck;

    [SerializeField]
    private EX2D_Button buttonAccept;

    [SerializeField]
    private GameObject checkMark;

    private MyModel m_MyModel;

    private FacebookListModel m_FacebookListModel;

    /// <summary>
    /// True from the start of a list or accept request until its success callback. OnPageChanged
    /// and OnButtonAcceptPressed return early while it is set.
    /// </summary>
    private bool isConnecting;

    protected FacebookRequestScrollView facebookRequestScrollView
    {
        get
        {
            return this._facebookRequestScrollViewLocator.GetInstance<FacebookRequestScrollView>();
        }
    }

    private UIPagingOperator pagingOperator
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

    private void Awake()
    {
        this.buttonRequest.SetOnPressedDelegate(new OnButtonPressedDelegate(this.OnButtonRequestPressed));
        this.buttonGift.SetOnPressedDelegate(new OnButtonPressedDelegate(this.OnButtonGiftPressed));
        this.buttonAllCheck.SetOnPressedDelegate(new OnButtonPressedDelegate(this.OnButtonCheckAllPressed));
        this.buttonAccept.SetOnPressedDelegate(new OnButtonPressedDelegate(this.OnButtonAcceptPressed));
    }

    protected virtual void Initialize()
    {
        facebookRequestScrollView.Init();
        facebookRequestScrollView.SetParentController(this);
        pagingOperator.Init();
        // Each page change reported by the paging operator triggers a fresh fetch for that page
        // through OnPageChanged.
        pagingOperator.PageChanged += new System.Action<int>(OnPageChanged);
        uIAdviceCharacterWindow.Init();
        this.isConnecting = false;
    }

    protected virtual void ShowViews(bool withAnimation)
    {
        this.facebookRequestScrollView.SetRequests(this.m_FacebookListModel.friends, withAnimation);
        this.pagingOperator.SetPages(this.m_FacebookListModel.page, this.m_FacebookListModel.pages);

        // A null or empty friend list shows the advice character with the no-request message, and
        // any entry hides it again.
        if (this.m_FacebookListModel.friends == null || this.m_FacebookListModel.friends.Count <= 0)
        {
            this.uIAdviceCharacterWindow.SetText(GameString.GetString(Message.Common_msg.FACEBOOK_NO_REQUEST), false);
            this.uIAdviceCharacterWindow.Show();
        }
        else
        {
            this.uIAdviceCharacterWindow.Hide();
        }
    }

    protected override void LoadAPIData()
    {
        this.Initialize();

        // m_ConnectCount is raised before the request and m_LoadSuccessCount only inside its
        // completion callback, so the success count advances only once the list has arrived.
        ++m_ConnectCount;
        this.RequestAndCacheModels(0, delegate()
        {
            // A fresh load starts with the select-all mark hidden.
            checkMark.SetActive(false);

            ++m_LoadSuccessCount;
        });
    }

    protected override void OnLoadedData()
    {
    }

    public override void OnOpened()
    {
        base.OnOpened();

        // The scroll position is reset before the cached model is drawn, so reopening starts from
        // the reset position rather than where the list was left.
        this.facebookRequestScrollView.ResetPosition();
        this.ShowViews(true);

        // フッターを開く
        GUIManager.OpenFooter(
            this,
            OnBackButtonPressed,
            GoHome
        );
        GUIManager.SetFooterKey("StaminaStation");
    }

    public override void OnClosed()
    {
        base.OnClosed();
    }

    public override void OnButtonPressed(EX2D_Button iButton)
    {
    }

    protected override bool OnTouchBegan(Vector3 inputPosition)
    {
        return base.OnTouchBegan(inputPosition);
    }

    protected override bool OnTouchMoved(Vector3 inputPosition, Vector3 deltaPosition)
    {
        // Drags go to the scroll view first so the list scrolls, then the base class handles the
        // same move.
        this.facebookRequestScrollView.OnTouchMoved(inputPosition, deltaPosition);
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

    public virtual void OnBackButtonPressed()
    {
        Singleton<GUIBgManager>.I.Transition(this, GUIManager.GetMenu<Menu_Home>(), delegate()
        {
        }, delegate()
        {
        }, "bg_02", false, true);
    }

    private void GoHome()
    {
        this.ShowHome(delegate()
        {
            this.Close("None");
        }, false);
    }

    public override void OnOrientationChanged(OrientationManager.Orientation orientation)
    {
        base.OnOrientationChanged(orientation);
    }

    /// <summary>
    /// Fetches /user/my, then the Facebook list for the given page, and stores both models before
    /// calling onRequestFinished. If the user call reports an error, ReturnTitleWhenErrorOccured
    /// handles it and the list is not requested. A failed list call shows an error dialog that
    /// returns to the title for ERR_UNKNOWN and goes home for any other code. onRequestFinished is
    /// not called on either failure.
    /// </summary>
    private void RequestAndCacheModels(int page, System.Action onRequestFinished)
    {
        this.isConnecting = true;

        Singleton<HTTPRequest2>.I.RequestAPI<UserMyModel>("/user/my", delegate(UserMyModel mymodel)
        {
            if (this.ReturnTitleWhenErrorOccured(mymodel) == true)
            {
                return;
            }

            this.m_MyModel = mymodel.my;

            FacebookService.List(page, delegate(FacebookListModel friends)
            {

                this.m_FacebookListModel = friends;

                // The flag is cleared before the callback runs, so a callback that starts another
                // request is not blocked by it.
                this.isConnecting = false;

                if (onRequestFinished != null)
                {
                    onRequestFinished();
                }
            },
                delegate(FacebookListModel friends)
                {
                    Dialog.ErrorDialog(friends, delegate(ErrorCode errorCode)
                    {
                        if (errorCode == ErrorCode.ERR_UNKNOWN)
                        {
                            this.ReturnTitle();
                        }
                        else
                        {
                            this.ShowHome(null, true);
                        }
                    });
                });
        });
    }

    private void OnButtonRequestPressed(EX2D_Button btn)
    {
        FacebookService.RequestStamina();
    }

    private void OnButtonGiftPressed(EX2D_Button btn)
    {
        FacebookService.PresentStamina();
    }

    /// <summary>
    /// Toggles the header mark and passes the new state to the scroll view's CheckAll. For example,
    /// with the mark hidden, one press shows it and passes true, and a second press hides it and
    /// passes false.
    /// </summary>
    private void OnButtonCheckAllPressed(EX2D_Button btn)
    {
        var isChecked = checkMark.activeSelf;
        checkMark.SetActive(!isChecked);
        facebookRequestScrollView.CheckAll(!isChecked);
    }

    private void OnButtonAcceptPressed(EX2D_Button btn)
    {
        if (this.isConnecting)
        {
            return;
        }

        var checkedRequests = facebookRequestScrollView.GetAllCheckedRequest();

        // With nothing checked there is no server call and no connecting indicator.
        if (checkedRequests.Count <= 0)
        {
            Debug.Log("No requests.");
            return;
        }

        Singleton<GUIManager>.I.DispConnecting();
        this.isConnecting = true;
        FacebookService.Accept(checkedRequests, delegate()
        {
            Singleton<GUIManager>.I.DispConnecting(false);
            this.isConnecting= false;
            // isConnecting is cleared on the line above because OnPageChanged returns without
            // doing anything while it is set. This call then reloads the current page so the list
            // is redrawn from fresh server data.
            this.OnPageChanged(this.pagingOperator.currentPage);
        }, delegate()
        {
            Singleton<GUIManager>.I.DispConnecting(false);
            this.isConnecting= false;
            // On failure the list is left as it was, and the connection-timeout message is shown
            // whatever the cause.
            Dialog.ErrorDialog(Message.error_msg.ERR_API_REQUEST_CONNECTION_TIMEOUT, null);
        });
    }

    private void OnPageChanged(int page)
    {
        if (this.isConnecting)
        {
            return;
        }

        Singleton<GUIManager>.I.DispConnecting();
        // The connecting indicator shown above is hidden only in this success callback, and on a
        // failed list call the error dialog takes over.
        RequestAndCacheModels(page, delegate()
        {
            Singleton<GUIManager>.I.DispConnecting(false);
            this.facebookRequestScrollView.ResetPosition();
            this.ShowViews(true);
        });
    }

    /// <summary>
    /// Runs onSuccess when the response code is SUCCESS. Any other code opens an error dialog,
    /// which returns to the title only for ERR_UNKNOWN, and calls onFail straight away without
    /// waiting for the dialog to close.
    /// </summary>
    private void OperateFriendResponse(IErrorResponseModel response, System.Action onSuccess, System.Action onFail = null)
    {
        var eCode = response.GetErrorCode();
        switch (eCode)
        {
            case ErrorCode.SUCCESS:
                break;

            default:
                Dialog.ErrorDialog(response, delegate(ErrorCode errorCode)
                {
                    if (errorCode == ErrorCode.ERR_UNKNOWN)
                    {
                        ReturnTitle();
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
}
