/*
 * Shows the stage list for one event tower, which is chosen by m_EventId. LoadAPIData fetches the
 * list model, then loads the background, the list-item prefab, two button images and the title
 * image one after another through LoadNecessaryAssets. After loading, OnLoadedData builds one
 * scroll item per stage. A stage's quest button re-fetches user data, ext data and consumables,
 * hides this menu and opens the rescuer list. The rescuer chosen there passes through the
 * action-cap, item-space and stamina checks in GetBattleData before RequestEventTowerBattle starts
 * the battle under m_QuestStartLock.
 */
using System.Collections.Generic;
using UnityEngine;

public class Menu_EventTowerList : EX2D_GUIController,
                                           Menu_CharacterOrderSelect.IHasCaptionObject
{
#region Properties
    /// <summary>
    /// クエストのトークン.
    /// </summary>
    private string questBattleToken;
#endregion

#region Fields
    /// <summary>
    /// EventTowerList画面を生成する際に、呼び出し元で指定しておくイベントID.
    /// </summary>
    private int m_EventId;

    /// <summary>
    /// Reset to null at the start of LoadAPIData and set only on a successful response, so the info
    /// and ranking buttons ignore presses while a reload is pending.
    /// </summary>
    private EventTowerListModel m_EventTowerListModel;
    /// <summary>
    /// Created on the first RequestEventTowerBattle call and reused for every later request from
    /// this menu.
    /// </summary>
    private QuestBattleHelper m_QuestBattleHelper;

    /// <summary>
    /// ダンジョンのタイトルを表示するImage.
    /// </summary>
    [SerializeField, AutoSet]
    private DynamicLoadableImageSprite imageDungeonTitle;

    [SerializeField, AutoSet]
    private DynamicAssetBundleLoader backgroundAssetLoader;

    [SerializeField, AutoSet]
    private EX2D_Button buttonEventInfo;

    [SerializeField]
    private DynamicLoadableImageSprite buttonEventInfoLoader;

    [SerializeField, AutoSet]
    private EX2D_Button buttonRanking;

    [SerializeField]
    private DynamicLoadableImageSprite buttonRankingLoader;

    [AutoSet, SerializeField]
    private EX2D_ScrollView_Helper scrollViewHelper;

    /// <summary>
    /// Assigned by LoadListItemAsset and instantiated once per stage in CreateScrollView, so it
    /// must be loaded before OnLoadedData runs.
    /// </summary>
    private GameObject listItemPrefab;

    /// <summary>
    /// 同時にクエスト開始が出来ないようにするロック.
    /// </summary>
    private bool m_QuestStartLock;

    /// <summary>
    /// Set by SetBackButtonAction to a go-home action, exposed through BackButtonAction, and
    /// cleared again in OnPreClose.
    /// </summary>
    private System.Action m_BackButtonAction;
#endregion

#region Methods
    /// <summary>
    /// 初期化処理.
    /// </summary>
    private void Awake()
    {
        // Moving the scroll view changes what must be clipped, so the clipper and content size are
        // refreshed on every transform change.
        scrollViewHelper.ScrollView.ScrollViewTransformModified += OnScrollViewTransformModified;

        buttonEventInfo.SetOnPressedDelegate(OnButtonEventInfoPressed);
        buttonRanking.SetOnPressedDelegate(OnButtonRankingPressed);
    }

    /// <summary>
    /// API経由でデータを読み込みます.
    /// </summary>
    protected override void LoadAPIData()
    {
        Singleton<Sounds>.I.FadeOutBGM(1.0f,null,true);

        // Cleared before the request so stale data is never shown or used while the new list
        // loads.
        m_EventTowerListModel = null;

        // One connection is counted here, but m_LoadSuccessCount is raised only after every asset
        // in the chain has loaded.
        ++m_ConnectCount;

        Singleton<HTTPRequest2>.I.RequestAPI<EventTowerListModel>(
            "/eventtower/list?eventId=" + m_EventId,
            (result) =>
        {
            if( !result.IsError() )
            {
                m_EventTowerListModel = result;

                // Each loader starts only after the previous one reports success.
                // LoadImageDungeonTilte reads the field m_EventTowerListModel, which is assigned
                // just above.
                var loadingActions = new List<System.Action<EventTowerListModel, System.Action,System.Action>>()
                {
                    LoadBackgroundAssets,
                    LoadListItemAsset,
                    LoadNewsButtonImage,
                    LoadRankingButtonImage,
                    LoadImageDungeonTilte,
                };

                this.LoadNecessaryAssets(
                    loadingActions,
                    result,
                    () =>
                    {
                        ++m_LoadSuccessCount;
                    },
                    () =>
                    {
                        // Any loader failure is reported as an asset-download connection timeout,
                        // whatever the actual cause was.
                        LoadingErrorOccured(HTTPRequest2.CreateClientErrorResponse<EventTowerListModel>(
                                ErrorCode.ERR_ASSET_DOWNLOAD_CONNECTION_TIMEOUT,
                                Message.Client_error_msg.ERR_CONNECTION_TIMEOUT
                            )
                        );
                    }
                );
            }
            else
            {
                LoadingErrorOccured(result);
            }
        });
    }

    /// <summary>
    /// 必要なアセットを順番に読み込みます.
    /// </summary>
    /// <param name="onFinished">成功時呼び出し用.</param>
    /// <param name="onFailed">失敗時呼び出し用.</param>
    private void LoadNecessaryAssets(List<System.Action<EventTowerListModel, System.Action,System.Action>> loadingActions,
                                                  EventTowerListModel listModel,
                                                  System.Action onFinished,
                                                  System.Action onFailed)
    {
        // The recursion ends when no loaders remain, and that is the only place onFinished is
        // called.
        if( loadingActions.Count <= 0 )
        {
            if( onFinished != null )
            {
                onFinished();
            }
            return;
        }

        // Works on a copy, so the caller's list is left unchanged. With five loaders, the
        // successive calls see copies of 4, 3, 2, 1 and then 0 entries.
        var actions = new List<System.Action<EventTowerListModel, System.Action,System.Action>>(loadingActions);

        var action = actions[0];
        actions.RemoveAt(0);

        // onFailed is passed through unchanged, so the first loader that fails stops the chain and
        // the later loaders never start.
        action(
            listModel,
            () =>
            {
                LoadNecessaryAssets(actions, listModel, onFinished, onFailed);
            },
            onFailed);
    }

    private void LoadBackgroundAssets(EventTowerListModel listModel,
                                  System.Action onFinished,
                                  System.Action onFailed)
    {
        string bgAssetPath;
        int bgAssetHash;
        // When MaxStage is true, the celebration asset and its version replace the normal
        // background.
        if( !listModel.MaxStage )
        {
            bgAssetPath = listModel.BackgroundAsset;
            bgAssetHash = listModel.BackgroundAssetVersion;
        }
        else
        {
            bgAssetPath = listModel.CelebrationAsset;
            bgAssetHash = listModel.CelebrationAssetVersion;
        }

        backgroundAssetLoader.StartLoad(
            bgAssetPath,
            bgAssetHash,
            onFinished,
            onFailed
            );
    }

    /// <summary>
    /// ListItemで使用するアセットのロード.
    /// </summary>
    private void LoadListItemAsset(EventTowerListModel listModel,
                                              System.Action onFinished,
                                              System.Action onFail)
    {
        var loadList = new List<LoadCommand>();
        loadList.Add(new LoadCommand(listModel.ListItemAssetBundle, listModel.ListItemAssetBundleVersion,false));

        Singleton<ResourceManager>.I.Load(loadList,(holders) =>
        {
            // When onFail is supplied, a missing bundle key fails the chain before the dictionary
            // lookup below.
            if ( !holders.ContainsKey(listModel.ListItemAssetBundle) && (onFail != null) )
            {
                onFail();
                return;
            }

            var resource = holders[listModel.ListItemAssetBundle].Resource as GameObject;
            // A loaded resource that is not a GameObject is logged and treated as a load failure.
            if( resource==null )
            {
                Debug.LogError("[LoadListItemAsset] "+listModel.ListItemAssetBundle +" is not GameObject.");

                if( onFail != null )
                {
                    onFail();
                    return;
                }
            }

            listItemPrefab = resource;

            if( onFinished != null )
            {
                onFinished();
            }
        });
    }

    private void LoadNewsButtonImage(EventTowerListModel listModel,
                                  System.Action onFinished,
                                  System.Action onFail)
    {
        // onFail is not handed to the image loader, so this step can't report failure through the
        // chain.
        buttonEventInfoLoader.StartLoadImage(listModel.HelpNewsButtonImage,true,onFinished);
    }

    private void LoadRankingButtonImage(EventTowerListModel listModel,
                                  System.Action onFinished,
                                  System.Action onFail)
    {
        buttonRankingLoader.StartLoadImage(listModel.RankNewsButtonImage,true,onFinished);
    }

    private void LoadImageDungeonTilte(EventTowerListModel listModel,
                                  System.Action onFinished,
                                  System.Action onFail)
    {
        // Reads the field instead of the listModel parameter. Both hold the same model when called
        // from the chain in LoadAPIData.
        imageDungeonTitle.StartLoadImage(m_EventTowerListModel.TitleImage,true,onFinished);
    }

    /// <summary>
    /// 全てのデータの読み込みが終わった時に呼ばれます.
    /// </summary>
    protected override void OnLoadedData()
    {
        // Runs only after the list model and the prefab are in place, because CreateScrollView
        // needs both.
        CreateScrollView();
    }

    /// <summary>
    /// データの読み込みに失敗した時に呼ばれます.エラー処理を行ってください.
    /// </summary>
    /// <returns> <c>true</c> ダイアログを表示する&<c>false</c> ダイアログを表示しない.</returns>
    protected override bool OnLoadDataFailed()
    {
        // ひとつ前の画面に戻る
        OnEscape();

        return true;
    }

    /// <summary>
    /// エスケープキーが押された時に呼ばれます.
    /// </summary>
    public override void OnEscape()
    {
        // Goes back to Menu_Quest with the "bg_02" background, passing empty completion callbacks.
        Singleton<GUIBgManager>.I.Transition( this,GUIManager.GetMenu<Menu_Quest>(false), () => {}, () => {}, "bg_02", false, true);
    }

    protected override void OnPreClose()
    {
        m_BackButtonAction = null;
        // The rescuer list may have been opened from this menu, so it is closed together with it.
        var rescuerList = GUIManager.GetMenu<Menu_FriendEventRescuerList>(false);
        rescuerList.ClosePanel("None");
    }

    /// <summary>
    /// タッチパネルがドラッグされた時に呼ばれます.
    /// UnityEngine.EventSystems.IBeginDragHandler.OnDrag と効果は同じですが、
    /// ゲームオブジェクトに GraphicRaycaster や Collider がついていなくても呼ばれる点が異なります.
    /// </summary>
    protected override bool OnTouchMoved(Vector3 inputPosition, Vector3 deltaPosition)
    {
        scrollViewHelper.ScrollView.Scroll(inputPosition, deltaPosition);
        return true;
    }

    /// <summary>
    /// Listアイテムを使ったScrollViewを生成し、
    /// それぞれのListアイテムにボタンの処理を設定したりします.
    /// </summary>
    private void CreateScrollView()
    {
        // Removes the items of any earlier build before rebuilding, so a reload does not duplicate
        // stages.
        scrollViewHelper.Clear( true, false );

        foreach(var stage in m_EventTowerListModel.Stages)
        {
            var itemGo = (GameObject) Instantiate(listItemPrefab);
            var item = itemGo.GetComponent<ListItemEventTowerStage>();

            // The handlers are attached to the stage model before Initialize, so the item receives
            // a model that already carries the quest and reward callbacks.
            stage.SetOnButtonPressedDelegates(OnButtonQuestPressed,OnButtonRewardPressed);
            item.Initialize(stage);

            item.gameObject.SetLayer(LayerMaskDef.GUIClip);

            // Items are added in the order of Stages, so the server's order decides the on-screen
            // order.
            scrollViewHelper.AddItem( item.gameObject, true, true );
        }

        // ビューポートと各ボタンの大きさを指定
        scrollViewHelper.ScrollView.Panel = this;

        // スクロールビューのサイズ再計算
        scrollViewHelper.UpdateScrollContentSize( 0.0f, 0.0f );
        // ボタンのあたり判定のサイズ再計算
        scrollViewHelper.UpdateColliderSize();
        // クリッパーの更新
        scrollViewHelper.UpdateClipper(true);
    }

    /// <summary>
    /// ReWardのボタンが押された時に呼ばれるメソッド.
    /// </summary>
    private void OnButtonRewardPressed(EventTowerStageModel stage)
    {
        // Taps are ignored while the list is scrolling, so a drag that ends on a button does not
        // open rewards.
        if (this.scrollViewHelper.ScrollView.IsScrolling()){
            return;
        }

        var menuWebView = GUIManager.GetMenu<Menu_WebView>(false);
        menuWebView.OpenURL(stage.DetailNewsPath, "Rewards");
    }

    /// <summary>
    /// infoのボタンが押された時に呼ばれるメソッド.
    /// </summary>
    private void OnButtonEventInfoPressed(EX2D_Button btn)
    {
        // The model is null until a list response arrives.
        if (m_EventTowerListModel == null){
            return;
        }
        OpenNewsWebview(m_EventTowerListModel.NewsId);
    }

    /// <summary>
    /// Rankingのボタンが押された時に呼ばれるメソッド.
    /// </summary>
    private void OnButtonRankingPressed(EX2D_Button btn)
    {
        if (m_EventTowerListModel == null){
            return;
        }
        OpenNewsWebview(m_EventTowerListModel.RankingId);
    }

    /// <summary>
    /// 次のステージに進むボタンが押された時に呼ばれるメソッド.
    /// </summary>
    /// <param name="stage">Stage.</param>
    private void OnButtonQuestPressed(EventTowerStageModel stage)
    {
        // A drag that ends on the button must not start a quest.
        if (scrollViewHelper.ScrollView.IsScrolling()){
            return;
        }

        // The connecting indicator stays up until the /my response returns, and it is hidden at
        // the top of that callback.
        Singleton<GUIManager>.I.DispConnecting( true, true, LayerMaskDef.GUI );
        RequestMy(delegate (UserMyModel userMy)
            {
                Singleton<GUIManager>.I.DispConnecting( false, false, LayerMaskDef.Default );
                // RequiredAction is compared with maxAction, the action cap, and not with current
                // action. For example, a stage needing 30 with a cap of 25 can't be entered at
                // all.
                if( stage.RequiredAction > userMy.my.maxAction )
                {
                    Dialog.OKDialog( Message.Common_msg.QUEST_OVER_MAX_ACTION );
                    return;
                }

                RequestMyExt(delegate
                    (UserMyExtModel userMyExtModel)
                    {
                        //-- Note: 多重回避p
                        if( stage.RequiredAction > userMy.my.maxAction )
                        {
                            Dialog.Open("ScaleIn", GameString.GetString(Message.Common_msg.ERROR_012004, -1), EX2D_DialogType.OK, null);
                            return;
                        }

                        this.RequestConsumables( delegate (ConsumableModels consumables)
                        {
                            //-- Note: 多重回避p
                            if( stage.RequiredAction > userMy.my.maxAction )
                            {
                                Dialog.Open("ScaleIn", GameString.GetString(Message.Common_msg.QUEST_OVER_MAX_ACTION, -1), EX2D_DialogType.OK, null);
                                return;
                            }

                            // Passes the three fetched models forward, so GetBattleData works from
                            // one consistent snapshot.
                            OpenRescureFriendList( stage, userMy.my, userMyExtModel.myExt, consumables.consumables );
                        });
                    }, false
                );
            }
        );
    }

    private void OpenRescureFriendList( EventTowerStageModel stage, MyModel myModel, MyExtModel myExtModel, List<ConsumableModel> consumables )
    {
        // Hides this menu and disables its input before the rescuer list opens over it.
        OnRescureListOpening();

        var rescuerLeader = GUIManager.GetMenu<Menu_FriendEventRescuerList>(false);

        // Closing the rescuer list restores this menu through OnRescuerListClosed.
        rescuerLeader.OnCloseCallback = OnRescuerListClosed;

        rescuerLeader.OpenPanel( (rescuer, ordered) =>
            {
                // The rescuer list calls back with the chosen rescuer and the ordered character
                // ids.
                GetBattleData( stage, myModel, myExtModel, consumables, rescuer, ordered );
            }, stage, this );
    }

    private void OnRescureListOpening()
    {
        ControllerEnabled = false;
        Visible(false);
    }

    private void OnRescuerListClosed()
    {
        ControllerEnabled = true;
        Visible(true);
        // Re-opens the footer, with OnEscape as back and ShowHome as home, because the rescuer
        // list was shown in its place.
        GUIManager.OpenFooter(this, LayerMaskDef.GUIOverClip , OnEscape, () => ShowHome(null, false));
        HideTitle();
    }

    private void GetBattleData( EventTowerStageModel questData, MyModel myModel, MyExtModel myExtModel, List<ConsumableModel> consumables, FriendModel rescuer, List<int> orderedCharacterId )
    {
        // A null stage stops here with an unknown-error dialog.
        if( questData == null )
        {
            Dialog.ErrorDialog(Message.error_msg.ERR_UNKNOWN, null);
            return;
        }


        if( questData.RequiredAction > myModel.maxAction )
        {
            Dialog.OKDialog( Message.Common_msg.QUEST_OVER_MAX_ACTION );
            return;
        }

        // A true result means the inventory warning was shown and the flow stops. Its callback
        // cancels the character order select and backs out of the rescuer list.
        if(GUIManager.GetMenu<Menu_Quest>(false).CheckAndWarningFullOfItem(myModel, () =>
        {
            var characterSelect = GUIManager.GetMenu<Menu_CharacterOrderSelect>(false);

            if( characterSelect != null )
            {
                characterSelect.OnCancel();
                var friendEvenntRescuerList = GUIManager.GetMenu<Menu_FriendEventRescuerList>(false);
                if(friendEvenntRescuerList != null)
                {
                    friendEvenntRescuerList.OnBackButtonPressed();
                }
            }
        }))
        {
            return;
        }

        // The stamina flow runs only when no token is held and action is short. For example, an
        // empty token, RequiredAction 10 and CurrentAction 6 lead to recovery, and the battle is
        // then requested from its callback.
        if (string.IsNullOrEmpty(this.questBattleToken) && questData.RequiredAction > myModel.CurrentAction)
        {
            GUIManager.GetMenu<Menu_Quest>(false).RecoverStaminaOrGuideToPurchaseGoldIfNeeded(
                questData.qst, myExtModel, consumables,
                () =>
                {
                    RequestEventTowerBattle(questData, rescuer,orderedCharacterId, consumables);
                }
            );
        }
        else
        {
            RequestEventTowerBattle(questData, rescuer,orderedCharacterId, consumables);
        }
    }

    /// <summary>
    /// イベントタワーのバトルをリクエストします.
    /// </summary>
    /// <param name="stage">リクエストするステージのデータ.</param>
    /// <param name="rescuer">救助フレンドのデータ.</param>
    /// <param name="orderedCharacterId">戦うキャラクターのリスト.</param>
    /// <param name="consumables">使用する消費品のリスト.</param>
    private void RequestEventTowerBattle(
        EventTowerStageModel stage,
        FriendModel rescuer,
        List<int> orderedCharacterId,
        List<ConsumableModel> consumables)
    {
        if( m_QuestBattleHelper == null )
        {
            m_QuestBattleHelper = new QuestBattleHelper();
        }

        // A second request while one is pending is dropped without feedback.
        if( m_QuestStartLock )
        {
            return;
        }

        var menu_quest = GUIManager.GetMenu<Menu_Quest>(false);
        // A missing rescuer is sent as id 0.
        var rescuerId = rescuer == null ? 0 : rescuer.id;

        // Only onFailed clears the lock, so after a successful start the lock stays set for this
        // instance.
        m_QuestStartLock = true;

        m_QuestBattleHelper.RequestEventTowerBattle(
            stage.StartingStageId,
            rescuerId,
            orderedCharacterId,
            token: null,
            onStarting:() =>
            {
                // Blocks all input on this menu while the battle request is in flight.
                Singleton<GUIManager>.I.DispConnecting(true,true,LayerMaskDef.GUIOverClip);
                ControllerEnabled = false;
                IsButtonLocked = true;
            },
            onFinished:() =>
            {
                // Undoes the input block from onStarting and closes the rescuer panel.
                Singleton<GUIManager>.I.DispConnecting(false,false,LayerMaskDef.Default);
                ControllerEnabled = true;
                IsButtonLocked = false;

                var friendRescuerList = GUIManager.GetMenu<Menu_FriendEventRescuerList>(false);
                friendRescuerList.ClosePanel("None");
            },
            onSuccessGotoBattle: (result) =>
            {
                menu_quest.GetParameterIndexAndGoBattle(result);
            },
            onFailed: result=>
            {
                // The lock is released before handing off to Menu_Quest, so the retry callback
                // below can pass the lock check.
                m_QuestStartLock = false;
                menu_quest.OnQuestBattleTowerRequestFailed(stage, result, ()
                    =>
                {
                    // Retries with exactly the same stage, rescuer, order and consumables.
                    RequestEventTowerBattle(stage,rescuer,orderedCharacterId, consumables);
                });
            }
            ,isEnableBack: false
            ,isRetry: true
        );
    }

    /// <summary>
    /// スクロールビューの位置が変わった時に呼ばれます.
    /// </summary>
    private void OnScrollViewTransformModified(EX2D_ScrollView scrollView)
    {
        scrollView.Helper.UpdateClipper(false);
        scrollView.Helper.UpdateScrollContentSize(0.0f, 0.0f);
    }

    /// <summary>
    /// お知らせのWebViewを開きます.
    /// </summary>
    /// <param name="id">お知らせID.</param>
    private void OpenNewsWebview(int id)
    {
        // Opens only when the web view is closed, so repeated taps do not stack openings.
        if (GUIManager.GetMenu<Menu_WebView>(false).CurrentState == EX2D_GUIController.State.Closed)
        {
            // An id of zero or less falls back to the general news page.
            if (m_EventTowerListModel == null || id <= 0)
            {
                GUIManager.GetMenu<Menu_WebView>(false).OpenAsNews();
            }
            else
            {
                GUIManager.GetMenu<Menu_WebView>(false).OpenAsNews(id);
            }
        }
    }

    /// <summary>
    /// 見た目の表示と非表示を切り替えます.
    /// このメニューの見た目だけを非表示にして裏の処理は生かしたいときに利用します。
    /// </summary>
    private void Visible(bool visible)
    {
        // Only these four objects are toggled, and the background loader is left as it is.
        buttonRanking.gameObject.SetActive(visible);
        buttonEventInfo.gameObject.SetActive(visible);
        imageDungeonTitle.gameObject.SetActive(visible);
        scrollViewHelper.gameObject.SetActive(visible);
    }

    public void SetBackButtonAction()
    {
        m_BackButtonAction = () => { ShowHome(null, false); };
    }

    public System.Action BackButtonAction { get { return m_BackButtonAction; } }

    /// <summary>
    ///  次に遷移するクエストシーンのトークンを保持する.
    /// </summary>
    /// <param name="token">トークン文字列.</param>
    public void SetQuestBattleToken(string token)
    {
        // GetBattleData checks this token: while it is set, the stamina recovery step is skipped.
        this.questBattleToken = token;
    }

    /// <summary>
    /// 保持している次に遷移するクエストシーンのトークンを取得する.
    /// </summary>
    /// <returns>トークン文字列.なければ新しく生成して返す.</returns>
    private string GetQuestBattleToken()
    {
        // Generates a token on first use and keeps it until ClearQuestBattleToken runs.
        if (string.IsNullOrEmpty(this.questBattleToken))
        {
            this.questBattleToken = Singleton<LoginManager>.I.GenerateToken();
        }
        return this.questBattleToken;
    }

    /// <summary>
    /// 保持しているクエストシーンのトークンを削除する.
    /// </summary>
    private void ClearQuestBattleToken()
    {
        // Sets an empty string, which IsNullOrEmpty treats the same as no token.
        this.questBattleToken = string.Empty;
    }

    /// <summary>
    /// このメニューで扱うイベントタワーに応じたイベントIDを取得できるアクセサ.
    /// EventTowerList画面を生成する際に、呼び出し元で指定しておく
    /// </summary>
    /// <param name="eventId">イベントID</param>
    public void SetEventId(int eventId)
    {
        // Must be called before LoadAPIData, because the request URL is built from this id.
        m_EventId = eventId;
    }

    /// <summary>
    /// Exposes the title image for Menu_CharacterOrderSelect.IHasCaptionObject.
    /// </summary>
    public GameObject CaptionObject
    {
        get
        {
            return imageDungeonTitle.gameObject;
        }
    }
#endregion
}
