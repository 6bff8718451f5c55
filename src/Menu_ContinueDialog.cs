/*
 * Shows the continue prompt after a battle, with the gem cost, any free continues left, and either
 * a campaign banner or a shop item that tracks the player's gem count. Callers must pass
 * SetBattleInfo and SetDelegates before the dialog opens, because OnClosed clears both.
 * LoadAPIData fetches the player's extension data from LocalCacheManager before running the base
 * shop load. OnOpened then picks the layout from the battle's campaign info. Yes calls the yes
 * delegate directly, while No first asks for confirmation through Menu_ActionDialog.
 */
using System;
using UnityEngine;

public class Menu_ContinueDialog : Menu_Shop, IGUIMenu, IContinueRetireDialog
{
    #region serialize members
    [SerializeField]
    private EX2D_Button m_ButtonYes;

    [SerializeField]
    private EX2D_Button m_ButtonNo;

    [SerializeField]
    private TextMesh m_TextContinueCost;

    [SerializeField]
    private TextMesh m_TextFreeCount;

    [SerializeField]
    private PrefabLocator _campaignImageSpriteLocator;

    [SerializeField]
    private EX2D_Button m_ButtonCampaign;

    [SerializeField]
    private exSpriteAnimation m_LoadingAnimation;

    [SerializeField]
    private PrefabLocator _listItemShopItemLocator;

    [SerializeField]
    private GameObject m_CampaignImageSpritePart;
    #endregion

    #region private members
    /// <summary>
    /// Set only when the load in LoadAPIData succeeds, just before the base load runs.
    /// </summary>
    UserMyExtModel m_UserMyExtModel = null;
    UserBattleModel m_UserBattleModel = null;
    private Action m_OnYesSeledted = null;
    private Action m_OnNoSeledted = null;
    /// <summary>
    /// True while a cache request from OnUpdateSub is pending. It makes each update return early,
    /// including the base update, until the callback clears it.
    /// </summary>
    private bool isRequesting;
    #endregion

    #region Unity event functions
    void Awake()
    {
        m_ButtonYes.SetOnPressedDelegate(OnButtonYesPressed);
        m_ButtonNo.SetOnPressedDelegate(OnButtonNoPressed);
        m_ButtonCampaign.SetOnPressedDelegate(OnButtonCampaignPressed);
    }

    /// <summary>
    /// While the shop item is visible, each update copies the cached gold into it. If the cache has
    /// no data, one request is sent and updates pause until it answers; the next update then reads
    /// the cache again.
    /// </summary>
    protected override void OnUpdateSub()
    {
        if (isRequesting)
        {
            return;
        }

        if( m_ListItemShopItem.gameObject.activeInHierarchy)
        {
            var exist = Singleton<LocalCacheManager>.I.MyExt.GetClone();
            if( exist != null && exist.myExt != null)
            {
                m_ListItemShopItem.SetOwnGem(exist.myExt.gold);
            }
            else
            {
                isRequesting = true;
                Singleton<LocalCacheManager>.I.MyExt.get(
                    new LocalCacheOneCallback<UserMyExtModel>( 
                        ( userMyExtModel ) =>
                        {
                            isRequesting = false;
                            return;
                        }
                    )
                );
            }
        }

        base.OnUpdateSub();
    }
    #endregion

    #region private functions
    /// <summary>
    /// No (escape) is wired before loading, so backing out works even if the load fails. Each call
    /// adds to the connect counter, and each successful answer adds to the success counter.
    /// </summary>
    protected override void LoadAPIData()
    {
        EscapeEvent = delegate ()
        {
            if (m_OnNoSeledted != null)
            {
                m_OnNoSeledted();
            }
        };

        m_ConnectCount++;
        Singleton<LocalCacheManager>.I.MyExt.get
        (
            new LocalCacheOneCallback<UserMyExtModel>
            (
                ( userMyExtModel ) =>
                {
                    if(userMyExtModel.GetErrorCode() == ErrorCode.OK)
                    {
                        // The in-game access flag is raised only around the base load, so it is
                        // back to false once that call returns.
                        IsInGameAccess = true;
                        m_UserMyExtModel = userMyExtModel;

                        base.LoadAPIData();

                        IsInGameAccess = false;

                        m_LoadSuccessCount++;
                    }
                    else
                    {
                        // Any error code other than OK goes to the loading error handler, and the
                        // base load is skipped.
                        LoadingErrorOccured( userMyExtModel );
                    }
                }
            )
        );
    }

    /// <summary>
    /// Empties the tips URL and title before the base handler runs.
    /// </summary>
    protected override void OnLoadedData()
    {
        m_TipsURL = string.Empty;
        m_TipsTitle = string.Empty;

        base.OnLoadedData();
    }

    /// <summary>
    /// The loading spinner, banner and shop item all start hidden, and the branches below show one
    /// layout. The shop item and the banner are never shown together.
    /// </summary>
    public override void OnOpened()
    {
        base.OnOpened();

        m_LoadingAnimation.gameObject.SetActive(false);
        m_CampaignImageSpritePart.SetActive(false);
        m_ListItemShopItem.gameObject.SetActive(false);

        // With no campaign, the standard cost constant is shown, the free-count line stays hidden,
        // and the shop item appears.
        if (m_UserBattleModel == null || m_UserBattleModel.continueCampaignInfo == null)
        {
            SetContinueCost(MyExtModel.RECOVER_GOLD_NUM);
            SetRemainingCount(0);
            m_ListItemShopItem.gameObject.SetActive(true);
        }
        else
        {
            SetContinueCost(m_UserBattleModel.continueCampaignInfo.cost);
            SetRemainingCount(m_UserBattleModel.continueCampaignInfo.freeCount);
            // A banner replaces the shop item. The spinner plays until the image finishes loading,
            // and then the banner is scaled to 0.8.
            if(m_UserBattleModel.continueCampaignInfo.bannerImageInfo != null)
            {
                m_LoadingAnimation.gameObject.SetActive(true);
                m_LoadingAnimation.Play("ConnectingCircle");
                m_CampaignImageSpritePart.SetActive(true);
                StartLoadCampaignImage( 
                    () =>
                    {
                        m_LoadingAnimation.gameObject.SetActive(false);
                        m_CampaignImageSprite.gameObject.GetComponent<exSprite>().scale = new Vector2(0.8f, 0.8f);
                        m_CampaignImageSprite.gameObject.GetComponent<exSprite>().Commit();
                    }
                );
            }
            else
            {
                m_ListItemShopItem.gameObject.SetActive(true);
            }
        }
    }
    
    /// <summary>
    /// Clears the delegates and battle info, so each opening needs fresh calls to SetDelegates and
    /// SetBattleInfo.
    /// </summary>
    public override void OnClosed()
    {
        base.OnClosed();

        m_OnYesSeledted = null;
        m_OnNoSeledted = null;
        m_UserBattleModel = null;
    }

    public void SetDelegates(Action onYesSeledted, Action onNoSelected)
    {
        m_OnYesSeledted = onYesSeledted;
        m_OnNoSeledted = onNoSelected;
    }

    public void SetBattleInfo( UserBattleModel userBattleModel)
    {
        m_UserBattleModel = userBattleModel;
    }

    /// <summary>
    /// Picks the paid message for a cost above zero and the free message otherwise, fills in the
    /// cost as argument {0}, and then wraps the text to fit. For example, a cost of 0 gives the
    /// free-continue text.
    /// </summary>
    private void SetContinueCost(int gem)
    {
        string message = string.Empty;
        if (gem > 0)
        {
            message = GameString.GetString(Message.Common_msg.CONTINUE_DIALOG_CONTINUE);
        }
        else
        {
            message = GameString.GetString(Message.Common_msg.CONTINUE_DIALOG_FREE_CONTINUE);
        }
        var stringWrapper = m_TextContinueCost.GetComponent<TextWordWrapper>();
        string targetText = stringWrapper.WrapText(string.Format(message, gem));

        m_TextContinueCost.text = targetText;
    }

    /// <summary>
    /// The free-count line stays hidden unless the count is at least 1. For example, 2 shows the
    /// remaining-count message filled with 2.
    /// </summary>
    private void SetRemainingCount(int remaining)
    {
        m_TextFreeCount.gameObject.SetActive(false);
        if (remaining > 0)
        {
            string message = GameString.GetString(Message.Common_msg.CONTINUE_DIALOG_REMAINING_COUNT);
            m_TextFreeCount.gameObject.SetActive(true);
            m_TextFreeCount.text = string.Format(message, remaining);
        }
    }

    private void StartLoadCampaignImage(Action onLoadFinished)
    {
        // Reached only from the banner branch of OnOpened, where the campaign info and banner info
        // are known to be non-null.
        m_CampaignImageSprite.StartLoadImage( m_UserBattleModel.continueCampaignInfo.bannerImageInfo, true, onLoadFinished);
    }
    #endregion

    #region event receivers
    void OnButtonYesPressed(EX2D_Button btn)
    {
        if (m_OnYesSeledted != null)
        {
            m_OnYesSeledted();
        }
    }
     
    /// <summary>
    /// The first callback runs the no delegate, and the second does nothing. ConfirmText is the
    /// prompt, so it must be set before No is pressed.
    /// </summary>
    void OnButtonNoPressed(EX2D_Button btn)
    {
        var actionDialog = GUIManager.GetMenu<Menu_ActionDialog>();
        actionDialog.OnOpenWithAction
        (
            () => { if (m_OnNoSeledted != null) { m_OnNoSeledted(); } },
            () => { },
            null,
            ConfirmText
        );
    }

    void OnButtonCampaignPressed(EX2D_Button btn)
    {
        // The campaign button does nothing unless the battle has campaign info with a non-empty
        // tips URL.
        if(m_UserBattleModel == null || m_UserBattleModel.continueCampaignInfo == null || String.IsNullOrEmpty(m_UserBattleModel.continueCampaignInfo.tipsURL))
        {
            return;
        }
        GUIManager.GetMenu<Menu_WebView>().OpenURL(m_UserBattleModel.continueCampaignInfo.tipsURL, string.Empty);
    }
    #endregion

    #region IContinueRetireDialog members
    /// <summary>
    /// The confirmation text shown by the No button's confirmation dialog.
    /// </summary>
    public string ConfirmText { get; set; }
    #endregion

    #region private properties
    /// <summary>
    /// Resolves the locator's instance on each access, as does the property below.
    /// </summary>
    DynamicLoadableImageSprite m_CampaignImageSprite
    {
        get { return _campaignImageSpriteLocator.GetInstance<DynamicLoadableImageSprite>(); }
    }

    ListItemShopItemContinue m_ListItemShopItem
    {
        get { return _listItemShopItemLocator.GetInstance<ListItemShopItemContinue>(); }
    }
    #endregion

}
