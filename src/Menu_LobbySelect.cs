/*
 * Runs the co-op (multi) quest menu. It loads the multi quest list from the server and shows the
 * dungeons; picking one lists its quests, and picking a quest fetches open lobbies for it. From
 * there the player joins a lobby or creates one: public, location-based, or for friends, which
 * then opens an SNS invitation window. m_CurrentPage tracks the page, and BackButtonLogic steps
 * back by destroying and rebuilding list cells. Before any join or create, the player's cached
 * profile is refreshed and the stamina or ticket cost is checked; server "lack" errors route to
 * recovery and then repeat the same request. pressedButtonSet blocks repeated presses while
 * asynchronous calls are pending.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using SNS;
using Message;

public class Menu_LobbySelect : EX2D_GUIController
{
	#region Button_Name
	/// <summary>
	/// These names are matched against button alias or object names in OnButtonPressed, and most
	/// also serve as keys in pressedButtonSet. CreateMultiQuestScrollView names every quest cell
	/// ButtonName_Quest, so quest taps reach that case.
	/// </summary>
	const string ButtonName_Quest = "ButtonQuest";
	const string ButtonName_LobbySearchingReload = "ButtonLobbySearchingWorld";
	const string ButtonName_LobbySearchingNearing = "ButtonLobbySearchingNearing";
	const string ButtonName_CreateLobbyFriend = "ButtonCreateLobbyFriend";
	const string ButtonName_CreateLobbyLocation = "ButtonCreateLobbyLocation";
	const string ButtonName_CreateLobbyNonLocation = "ButtonCreateLobbyNonLocation";
	const string ButtonName_ApplyLobby = "ButtonApplyLobby";
	#endregion

	/// <summary>
	/// Passed to GetQuestDataModel on each quest lookup. OpenMultiDungeonsListView sets it back to
	/// MULTI.
	/// </summary>
	Menu_Quest.Mode m_CurrentMode = Menu_Quest.Mode.MULTI;

	/// <summary>
	/// Holds the friend lobby returned by RequstCreateLobbyEx when battleScene is false. The
	/// invitation handlers read invitationUrl and iKey from it, and InvitationFinished loads the
	/// battle with it, so it must be set before the invitation window is usable.
	/// </summary>
	UserLobby m_UserLobby;
	[SerializeField]
	GameObject bgMask;
	GameObject m_CurrentHelpPlayer;
	bool m_IsHelp = false;

	EquipmentsModel m_EquipmentsModel;

	/// <summary>
	/// The pages this menu shows. m_CurrentPage selects the title in SetTitle and the back step in
	/// BackButtonLogic; the path used here runs MULTI_DUNGEONS, then QUESTSELECT, then
	/// LOBBY_SELECT.
	/// </summary>
	public enum Page
	{
		TOP,
		MULTI_DUNGEONS, //マルチダンジョン
		QUESTSELECT,
		HELPSELECT,
		CONFIRM,
		LOBBY_SELECT
	}

	enum SEARCHING_TYPE
	{
		NORMAL,
		NEARING
	}

	/// <summary>
	/// OnLoadedData and ResetValues both put this back to MULTI_DUNGEONS.
	/// </summary>
	Page m_CurrentPage = Page.MULTI_DUNGEONS;
	public Page CurrentPage
	{
		get { return m_CurrentPage; }
	}

	public GameObject m_QuestSelect;
	public GameObject m_HelpSelect;
	public GameObject m_LobbySelect;
	public GameObject m_Confirm;
	public GameObject m_BackGround;

	[SerializeField]
	QuestCaption m_QuestTitle;

	[SerializeField]
	exSprite m_LabelSpriteClear;

	[SerializeField]
	QuestCaption m_SpecialQuestTitle;
	[SerializeField]
	QuestCaption m_MultiQuestTitle;
	[SerializeField]
	GameObject m_LobbyCreatingDialog;
	/// <summary>
	/// Captured in Awake before any tween sets the scale to zero. ShowLobbyCreatingDialog grows the
	/// dialog back to this value.
	/// </summary>
	Vector3 m_LobbyCreatingDialogScale;
	/// <summary>
	/// Set true as soon as the dialog is shown and cleared only when the hide tween completes.
	/// While it is true, Home and Back from the lobby page do nothing.
	/// </summary>
	bool m_IsOpenedLobbyCreatingDialog = false;

	public TextMesh m_QuestTitleText;

	public EX2D_ScrollView_Helper m_QuestScrollViewHelper;
	public EX2D_ScrollView_Helper m_HelpScrollViewHelper;
	public EX2D_ScrollView_Helper m_LobbyScrollViewHelper;

	public GameObject m_ListItemQuestPrefab;
	public GameObject m_ListItemHelpPrefab;
	public GameObject m_listItemLobbyPrefab;
    public GameObject m_ListItemDungeonPrefab;

	public UserMultiQuestModel m_MultiQuest;
	public UserQuestFriendModel m_QuestFriend;
	public UserLobbyListModel m_UserLobbyList;

    /// <summary>
    /// These lists hold the instantiated cells this menu owns. CreateMultiDungeonScrollView adds
    /// dungeon cells to m_QuestListItems, so that list holds dungeon or quest cells depending on
    /// the page.
    /// </summary>
    public List<GameObject> m_DungeonListItems = new List<GameObject>();
	public List<GameObject> m_QuestListItems = new List<GameObject>();
	public List<GameObject> m_HelpListItems = new List<GameObject>();
	public List<GameObject> m_LobbyListItems = new List<GameObject>();

	/// <summary>
	/// LoadAPIData instantiates one confirm cell under each locator, only while m_ConfirmPlayers is
	/// empty, so the cells persist across reopenings.
	/// </summary>
	[SerializeField]
	Transform[] m_ConfirmPlayers_Locator;
	List<ListItemCharacterConfirm> m_ConfirmPlayers = new List<ListItemCharacterConfirm>();

	/// <summary>
	/// dungeon_id is an index into m_MultiQuest.dungeons, because dungeon buttons carry their loop
	/// index. quest_id is a quest's id. GetQuestDataModel uses both, as do the rebuilds after Back
	/// and after leaving the shop.
	/// </summary>
	Menu_Quest.CurrentDungeonInfo m_SelectedDungeonInfo = new Menu_Quest.CurrentDungeonInfo();
	public Menu_Quest.CurrentDungeonInfo SelectedDungeonInfo
	{
		get { return m_SelectedDungeonInfo; }
		set { m_SelectedDungeonInfo = value; }
	}
	/// <summary>
	/// GetLobbyRequestToken creates this lazily. Only a successful create or apply clears it, so
	/// every retry after a failure sends the same token.
	/// </summary>
	string m_LobbyRequestToken = string.Empty;
	/// <summary>
	/// A one-shot callback stored by RequestStaminaToCreateLobby. RequstCreateLobbyEx runs it and
	/// clears it after a friend lobby is created.
	/// </summary>
	Action m_OnFriendLobbyCreated;

	#region SNS
	[SerializeField]
	private ToggleTransformTweener snsInvitationWindowTween;
	[SerializeField]
	private EX2D_Button buttonInvitationLine;
	[SerializeField]
	private EX2D_Button buttonInvitationFacebook;
	[SerializeField]
	private EX2D_Button buttonInvitationTwitter;
	[SerializeField]
	private EX2D_Button buttonInvitationGooglePlus;
	[SerializeField]
	private EX2D_Button buttonInvitationMail;
	[SerializeField]
	private EX2D_Button buttonInvitationMutualFollower;
	[SerializeField]
	private EX2D_Button buttonInvitationClose;
	#endregion

	#region Dialog
	[SerializeField]
	private PrefabLocator m_QuestListDialogLocator;
	/// <summary>
	/// Resolved through the PrefabLocator on every access, not cached in a field.
	/// </summary>
	private QuestListDialog m_QuestListDialog
	{
		get
		{
			return m_QuestListDialogLocator.GetInstance<QuestListDialog>();
		}
	}
	[SerializeField]
	private PrefabLocator _uIAdviceCharacterWindowLocator;
	private UIAdviceCharacterWindow uIAdviceCharacterWindow
	{
		get
		{
			return _uIAdviceCharacterWindowLocator.GetInstance<UIAdviceCharacterWindow>();
		}
	}
	#endregion

	/// <summary>
	/// Stored when a quest is pressed, so the reload and nearby searches can query the same quest
	/// later.
	/// </summary>
	private QuestDataModel m_CurrentSelectedQuest;
	/// <summary>
	/// 重複押下させないためにポップアップ表示中にこのセットをクリアしてはいけない。
	/// </summary>
	private HashSet<string> pressedButtonSet = new HashSet<string>();

	#region Override Methods. These are called by EX2D

	/// <summary>
	/// The dialog scale must be read here, before ShowLobbyCreatingDialog first sets it to zero.
	/// The five SNS buttons share OnButtonInvitePressed and differ only in the post type; the
	/// mutual-follower and close buttons get their own handlers.
	/// </summary>
	void Awake()
	{
		m_LobbyCreatingDialogScale = m_LobbyCreatingDialog.transform.localScale;
		/// SNS招待ボタンとコールバックを紐づけ
		buttonInvitationLine.SetOnPressedDelegate((btn) => { OnButtonInvitePressed<Line>(); });
		buttonInvitationFacebook.SetOnPressedDelegate((btn) => { OnButtonInvitePressed<Facebook>(); });
		buttonInvitationTwitter.SetOnPressedDelegate((btn) => { OnButtonInvitePressed<Twitter>(); });
		buttonInvitationGooglePlus.SetOnPressedDelegate((btn) => { OnButtonInvitePressed<GoogleGift>(); });
		buttonInvitationMail.SetOnPressedDelegate((btn) => { OnButtonInvitePressed<Mail>(); });
		buttonInvitationMutualFollower.SetOnPressedDelegate((btn) => { OnButtonInviteMutualFollowerPressed(); });
		buttonInvitationClose.SetOnPressedDelegate((btn) => { OnButtonInviteClosePressed(); });
	}

	#region SNS
	/// <summary>
	/// 画面表示前のSNS初期化(画面遷移待機状態触れたまま初期化出来ない為)
	/// </summary>
	void SnsInitialize()
	{
		// Init resets the tween before the window is hidden. The lobby-creation error paths call
		// this again so the invitation window does not stay open.
		snsInvitationWindowTween.Init();
		snsInvitationWindowTween.gameObject.SetActive(false);
	}
	/// <summary>
	/// SNS招待ボタンのクリックハンドリング
	/// </summary>
	void OnButtonInvitePressed<T>() where T : SNSPostBase, new()
	{
		// The body string is formatted with the lobby invitation URL as argument 0 and the store
		// URL as argument 1, so m_UserLobby must already hold the created lobby.
		string message = GameString.GetString(Common_msg.COOP_INVITATION_BODY);
		string storeURL = GameString.GetString(Common_msg.PUB_STORE_URL_ANDROID);
		var str = string.Format(message, m_UserLobby.invitationUrl, storeURL);

		// The new() constraint lets each platform post type be created here. On success the post
		// calls InvitationFinished, which enters the battle; on error the message is shown through
		// OpenDialog.
		var snsPost = new T();
		snsPost.invitationMode = INVITATION_MODE.COOP;
		snsPost.Post(str, InvitationFinished, (errorMessage) => OpenDialog(() => { }, null, string.Empty, errorMessage), m_UserLobby.invitationUrl);
	}
	/// <summary>
	/// SNS招待ボタンのクリックハンドリング
	/// </summary>
	private void OnButtonInviteMutualFollowerPressed()
	{
		// Ignored while ControllerEnabled is false, for example while a create request is in
		// flight.
		if (!ControllerEnabled)
			return;

		ShowMutualFollowerList();
	}
	/// <summary>
	/// Given to the follower list as its close callback. It undoes ShowMutualFollowerList: it shows
	/// the invitation window, creating dialog and lobby list again, restores this menu's footer,
	/// and resets the advice text.
	/// </summary>
	private void HideMutualFollowerList()
	{
		snsInvitationWindowTween.gameObject.SetActive(true);
		ShowLobbyCreatingDialog();
		m_LobbySelect.SetActive(true);
		GUIManager.SetFooterKey("MultiQuest");
		GUIManager.OpenFooter(this, BackButtonLogic, () => HomeButtonLogic());
		uIAdviceCharacterWindow.SetText(GameString.GetString(Common_msg.COOP_NO_LOBBY), false);
		uIAdviceCharacterWindow.Show();
	}
	/// <summary>
	/// Hides this menu's overlays before opening the follower list. It passes the lobby's iKey, and
	/// InvitationFinished as the callback for a sent invitation.
	/// </summary>
	private void ShowMutualFollowerList()
	{
		snsInvitationWindowTween.gameObject.SetActive(false);
		HideLobbyCreatingDialog();
		m_LobbySelect.SetActive(false);
		uIAdviceCharacterWindow.Init();
		var m = GUIManager.GetMenu<Menu_LobbyMutualFollowerList>();
		m.initParam(HideMutualFollowerList, InvitationFinished, m_UserLobby.iKey);
		m.OpenPanel();
	}
	/// <summary>
	/// SNS招待ボタンのクリックハンドリング
	/// </summary>
	void OnButtonInviteClosePressed()
	{
		HideSnsInvitation();
	}
	/// <summary>
	/// SNS招待UIの表示
	/// </summary>
	void ShowSnsInvitation()
	{
		// The object is activated before PlayTween so the "Show" tween runs on an active object.
		snsInvitationWindowTween.gameObject.SetActive(true);
		snsInvitationWindowTween.PlayTween("Show");
	}
	/// <summary>
	/// SNS招待UIの非表示
	/// </summary>
	void HideSnsInvitation()
	{
		snsInvitationWindowTween.gameObject.SetActive(false);
	}
	#endregion

	/// <summary>
	/// Shows the description in a ScaleIn OK dialog; the result callback does nothing.
	/// </summary>
	void OpenDialog(Action onForward = null, Action onBack = null, string title = null, string description = null)
	{
		Dialog.Open(
			"ScaleIn",
			description,
			EX2D_DialogType.OK,
			(ret) => { }
		);
	}
	/// <summary>
	/// Closes the follower list first if it is open, so it does not remain over the scene
	/// transition, then loads the battle with the stored friend lobby.
	/// </summary>
	void InvitationFinished()
	{
		var m = GUIManager.GetMenu<Menu_LobbyMutualFollowerList>();
		if (m != null && m.GetState() == State.Opened)
			m.ClosePanel();
		LoadCoopBattleScene(m_UserLobby);
	}

	/// <summary>
	/// Called when the menu loads. It resets the press guards, frees unused assets, starts the menu
	/// BGM and builds the confirm cells once. It then loads the equipment cache and, only inside
	/// that callback, requests /quest/multilist. m_ConnectCount is raised once for this request,
	/// and m_LoadSuccessCount once when it succeeds.
	/// </summary>
	protected override void LoadAPIData()
	{
		pressedButtonSet.Clear();
		//マルチバトル
		Resources.UnloadUnusedAssets();
		System.GC.Collect();

		Singleton<Sounds>.I.PlayBGM(BGMClips.BGM_Menu_DL);
		// The confirm cells survive reopening, so they are built only when the list is empty.
		if (m_ConfirmPlayers.Count == 0)
		{
			var m_ConfirmPlayerPefab = Resources.Load("Prefabs/UI/CharacterSelectButton") as GameObject;
			foreach (Transform playerLocator in m_ConfirmPlayers_Locator)
			{
				GameObject playerCell = Instantiate(m_ConfirmPlayerPefab) as GameObject;
				playerCell.name = playerLocator.gameObject.name;
				Transform playerCellTransform = playerCell.transform;
				playerCellTransform.parent = playerLocator;
				playerCellTransform.ClearLocal();
				m_ConfirmPlayers.Add(playerCell.GetComponent<ListItemCharacterConfirm>());

				EX2D_Button button = playerCell.GetComponent<EX2D_Button>();
				if (button != null)
				{
					// The button and the collider are disabled, so these cells only display and
					// never take taps.
					button.ButtonEnable = false;
				}
				if (playerCell.collider != null)
				{
					playerCell.collider.enabled = false;
				}
			}
		}
		m_QuestScrollViewHelper = m_QuestListDialog.QuestListScrollViewHelper;
		m_QuestListDialog.gameObject.SetActive(true);
		if (m_QuestListDialog != null)
		{
			m_QuestScrollViewHelper = m_QuestListDialog.QuestListScrollViewHelper;
			if (m_QuestScrollViewHelper != null)
			{
				// Points the quest scroll view's panel at this controller.
				m_QuestScrollViewHelper.ScrollView.Panel = this;
			}
		}

        var uicharaface = m_QuestListDialog.GetComponent<UICharaFace>();
        // ブリス
        uicharaface.SetIcon(UICharaFace.QUEST_CHARACTER_TYPE.QUEST_BORIS);

		m_ConnectCount++;
		// The equipment model must be set before any quest is pressed, because
		// CheckAndWarningFullOfItem reads m_EquipmentsModel.
		Singleton<LocalCacheManager>.I.Equipments.get((equipments) =>
		{
			m_EquipmentsModel = equipments;
			Singleton<HTTPRequest2>.I.RequestAPI<UserMultiQuestModel>(
				"/quest/multilist",
				(result) =>
				{
					// ロード中のフレームを解除する
					Singleton<GUIManager>.I.DispConnecting(false);
					var error_code = result.GetErrorCode();
					if (error_code != ErrorCode.NON_ERROR)
					{
						LoadingErrorOccured(result);
						return;
					}
					m_LoadSuccessCount++;
					OpenMultiQuestView(result);
				});
		});
	}

	/// <summary>
	/// Clears the scene setting and returns to Home; returning true reports the failure as handled.
	/// </summary>
	protected override bool OnLoadDataFailed()
	{
		Singleton<SceneManager>.I.ClearSceneSettingModel();
		ShowHome(null, true);
		return true;
	}

	/// <summary>
	/// Hides every page object and caption, restores the MULTI_DUNGEONS page and the MULTI battle
	/// type, and reapplies the layout for the current orientation.
	/// </summary>
	protected override void OnLoadedData()
	{
		Singleton<GUIManager>.I.DispLoadingTips(false);
		m_Confirm.SetActive(false);
		m_HelpSelect.SetActive(false);
		m_LobbySelect.SetActive(false);
		m_QuestSelect.SetActive(false);
		m_QuestTitle.SetActive(false);
		m_MultiQuestTitle.SetActive(false);

		SetTitle();
		SetBgMask();

		uIAdviceCharacterWindow.Init();
		uIAdviceCharacterWindow.FaceType = UICharaFace.FACE_TYPE.BORIS_NORMAL;

		GUIManager.SetFooterKey("MultiQuest");
		GUIManager.OpenFooter(this, BackButtonLogic, () => HomeButtonLogic());

		m_IsHelp = false;
		bgMask.SetActive(false);
		m_CurrentPage = Page.MULTI_DUNGEONS;
		Singleton<DataTransferManager>.I.BattleType = DataTransferManager.BATTLE_TYPE.MULTI;

		OnOrientationChanged(Singleton<OrientationManager>.I.CurrentMode);
	}

	/// <summary>
	/// Hides the lobby-creating dialog, which may still be active from an earlier visit. It also
	/// opens the face panel and resets the SNS window.
	/// </summary>
	public override void OnOpened()
	{
		base.OnOpened();

		// ロード中のフレームを解除する
		Singleton<GUIManager>.I.DispLoadingTips(false);

		// マルチバトル生成でダイアログを閉じる
		m_LobbyCreatingDialog.SetActive(false);
		GUIManager.GetMenu<Menu_Face>().OpenPanel();

		// SNS初期化
		SnsInitialize();
	}

	/// <summary>
	/// Also calls Close, so the footer closes along with the panel.
	/// </summary>
	public override void ClosePanel(string animationName)
	{
		base.ClosePanel(animationName);
		Close(animationName);
	}

	public override void Close(string animationName)
	{
		GUIManager.CloseFooter();
		base.Close(animationName);
	}

	/// <summary>
	/// Resets after closing, so the next opening starts from the dungeon list with no leftover
	/// cells.
	/// </summary>
	public override void OnClosed()
	{
		base.OnClosed();
		ResetValues();
	}

	public override void OnEscape()
	{
		BackButtonLogic();
	}

	/// <summary>
	/// ボタン押下
	/// </summary>
	public override void OnButtonPressed(EX2D_Button iButton)
	{
		// The button's id means different things by case: a dungeon index for ButtonMultiDungeon,
		// a quest id for ButtonQuest, and a lobby owner's user id for ButtonLobby.
		switch (iButton.GetAliasNameOrObjectName())
		{
		case "ButtonLobby":
			// Taps are ignored while the list is scrolling, so the end of a drag is not read as a
			// selection.
			if (m_LobbyScrollViewHelper.ScrollView.IsScrolling())
				return;

			// The ApplyLobby key stays set until the confirm dialog's NO, the apply response, or
			// the start of the ticket-recovery path removes it.
			if (pressedButtonSet.Contains(ButtonName_ApplyLobby))
				return;
			pressedButtonSet.Add(ButtonName_ApplyLobby);


			SetTitle();
			SetBgMask();

			ShowLobbyApplyConfirmDialog(iButton.id);
			break;
		case "ButtonMultiDungeon":
			if (m_QuestScrollViewHelper.ScrollView.IsScrolling())
				return;

			SetTitle();
			SetBgMask();
            foreach (GameObject item in m_DungeonListItems)
            {
                Destroy(item);
            }
            m_DungeonListItems.Clear();

			m_CurrentPage = Page.QUESTSELECT;
			m_QuestSelect.SetActive(true);
			// Dungeon cells get their loop index as id, so the third cell (id 2) selects
			// dungeons[2].
			MultiDungeonModel cur_dungeon = m_MultiQuest.dungeons[iButton.id];
			CreateMultiQuestScrollView(cur_dungeon);
			// ダンジョンデータを保存
			m_SelectedDungeonInfo = new Menu_Quest.CurrentDungeonInfo();
			m_SelectedDungeonInfo.dungeon_id = iButton.id;
			m_SelectedDungeonInfo.dungeon_name = cur_dungeon.name;
			m_SelectedDungeonInfo.balloon_id = -1;
			m_SelectedDungeonInfo.prev_dungeon_count = 0;
			break;
		case ButtonName_Quest:
			if (m_QuestScrollViewHelper.ScrollView.IsScrolling())
				return;

			// The My cache is cleared so that RequestMy fetches a fresh profile for the checks
			// below.
			Singleton<LocalCacheManager>.I.My.Clear();
			RequestMy((userMyModel) =>
			{
				var targetQuest = GetQuestDataModel(m_CurrentMode, m_SelectedDungeonInfo.dungeon_id, m_SelectedDungeonInfo.balloon_id, iButton.id);
				m_CurrentSelectedQuest = targetQuest;
				// The checks run in this order: quest availability for this app version, a full
				// equipment box, then the duplicate-press guard. Because the guard is checked
				// inside the async callback, rapid taps each start a RequestMy, but only the first
				// one proceeds.
				if (!targetQuest.enableFlag)
				{
					// クエストの配信バージョンが端末のアプリケーションバージョンより大きい場合に表示
					Dialog.Open("None", GameString.GetString(Common_msg.QUEST_VERSION_NOT_AVAILABLE), EX2D_DialogType.YESNO, (ret) =>
					{
						if (ret == EX2D_DialogButtonType.YES)
						{
							Native.LaunchMyselfMarket();
						}
					});
					return;
				}

				// When the box is full, CheckAndWarningFullOfItem opens the box-full dialog and
				// returns true.
				if (CheckAndWarningFullOfItem(userMyModel.my))
					return;

				if (pressedButtonSet.Contains(ButtonName_Quest))
				{
					Debug.Log("Pressed!!\tButtonQuest");
					return;
				}
				pressedButtonSet.Add(ButtonName_Quest);

				m_SelectedDungeonInfo.quest_id = iButton.id;
				m_SelectedDungeonInfo.quest_name = iButton.GetComponent<ListItemQuest>().TextQuestName.text;
				GoLobbySelect(targetQuest);

			});
			break;
		case ButtonName_LobbySearchingReload:
			// GetLobbyData's response removes this key.
			if (pressedButtonSet.Contains(ButtonName_LobbySearchingReload))
				return;
			pressedButtonSet.Add(ButtonName_LobbySearchingReload);

			GetLobbyData(m_CurrentSelectedQuest);
			break;
		case ButtonName_LobbySearchingNearing:
			// The nearby search uses the Reload key as its guard, so reload and nearby searches
			// block each other while either is pending. The key is removed on NO, when the
			// location wait ends, or when the search responds.
			if (pressedButtonSet.Contains(ButtonName_LobbySearchingReload))
				return;
			pressedButtonSet.Add(ButtonName_LobbySearchingReload);

			Dialog.Open("ScaleIn",
				string.Format(GameString.GetString(Common_msg.LOBBY_LOCATION_PERMISSION)),
				EX2D_DialogType.YESNO, (buttonType) =>
			{
				if (buttonType == EX2D_DialogButtonType.YES)
				{
					WaitGetLocationData(() =>
					{
						GetLobbyData(m_CurrentSelectedQuest, SEARCHING_TYPE.NEARING);
					});
				}
				else
				{
					pressedButtonSet.Remove(ButtonName_LobbySearchingReload);
				}
			}
			);
			break;
		// Opens the dialog that holds the three create buttons below. While a create request is
		// pending, RequstCreateLobbyEx sets ControllerEnabled to false.
		case "ButtonCreateLobby":
			ShowLobbyCreatingDialog();
			break;
		case ButtonName_CreateLobbyFriend:
			// The callback opens the SNS invitation window, and runs only after the friend lobby
			// exists.
			OnButtonLobbyCreatePressed(true, false, () =>
			{
				ShowSnsInvitation();
			});
			break;
		case ButtonName_CreateLobbyLocation:
			OnButtonLobbyCreatePressed(false, true);
			break;
		case ButtonName_CreateLobbyNonLocation:
			OnButtonLobbyCreatePressed(false);
			break;
		case "LobbyCreateDialogButtonClose":
			HideLobbyCreatingDialog();
			break;
		}
	}

	private void OnButtonLobbyCreatePressed(bool withFriend, bool isNear = false, Action onComplete = null)
    {
		SetTitle();
		SetBgMask();

		// マルチバトル
		RequestStaminaToCreateLobby(withFriend, isNear, onComplete);
	}

	/// <summary>
	/// Refreshes the profile and then chooses a path. A ticket quest with enough tickets creates
	/// the lobby. With zero tickets it goes to recovery, whose callback calls this method again.
	/// With some tickets but too few, for example 2 needed and 1 owned, it shows LACK_TICKET. A
	/// stamina quest is checked against maxAction first and then CurrentAction.
	/// </summary>
	private void RequestStaminaToCreateLobby(bool withFriend, bool isNear = false, Action onComplete = null)
	{
		Singleton<LocalCacheManager>.I.My.Clear();
		RequestMy((UserMyModel userMyModel) =>
		{
			// onComplete is kept and runs only after the friend lobby has been created.
			if (onComplete != null)
				m_OnFriendLobbyCreated = onComplete;
			// The value is the selected quest, found by quest_id inside the saved dungeon index.
			var dungeon = GetQuestDataModel(m_CurrentMode, m_SelectedDungeonInfo.dungeon_id, m_SelectedDungeonInfo.balloon_id, m_SelectedDungeonInfo.quest_id);
			// チケット
			if (dungeon.isTicket)
			{
				if (dungeon.requiredTicket <= userMyModel.my.ticketNum)
				{
					CreateLobby(withFriend, isNear);
				}
				else
				{
					// Recovery is offered only when the ticket count is exactly zero.
					if (userMyModel.my.ticketNum == 0)
					{
						// ゲーム内通貨利用
                        Singleton<LocalCacheManager>.I.MyExt.Clear();
						RequestMyExt((userMyExtModel) =>
						{
							RecoverStaminaOrGuideToPurchaseGoldIfNeeded(userMyExtModel.myExt, null, () => 
							{
                                // チケットを回復させて、今やっていたことを再び実行
								RequestStaminaToCreateLobby(withFriend, isNear);
							}, false);
						}, false);
					}
					else
					{
						Dialog.OKDialog(Common_msg.LACK_TICKET);
					}
				}
			}
			// スタミナ
			else
			{
				// For example, a requiredAction of 30 with a maxAction of 25 can never be met, so
				// only a message is shown and no recovery is offered.
				if (dungeon.requiredAction > userMyModel.my.maxAction)
				{
					SnsInitialize();
					Dialog.OKDialog(Common_msg.QUEST_OVER_MAX_ACTION);
				}
					else
					{
						if (dungeon.requiredAction > userMyModel.my.CurrentAction)
						{
							Singleton<LocalCacheManager>.I.MyExt.Clear();
							RequestMyExt((userMyExtModel) =>
							{
								RequestConsumables((consumables) =>
								{
									// The completion callback is empty, so after recovery the
									// lobby is not created automatically and the player must press
									// create again.
									RecoverStaminaOrGuideToPurchaseGoldIfNeeded(userMyExtModel.myExt, consumables.consumables, () => { });
								});
							}, false);
						}
						else
						{
							CreateLobby(withFriend, isNear);
						}
					}
			}
		});
	}

	/// <summary>
	/// A friend lobby passes battleScene false, so the battle does not load and the invitation
	/// callback runs instead. A nearby lobby first asks for location permission. Any other lobby is
	/// created and goes straight to the battle.
	/// </summary>
	private void CreateLobby(bool withFriend, bool isNear)
	{
		//　友達と遊ぶチェックがあれば友達を誘う
		if (withFriend)
		{
			RequstCreateLobbyEx(true, SEARCHING_TYPE.NORMAL, false);
		}
		else
		{
			if (isNear)
			{
				ConfirmPermitSendLocationData();
			}
			else
			{
				RequstCreateLobby(false, SEARCHING_TYPE.NORMAL);
			}
		}
	}

	/// <summary>
	/// 位置情報の許諾確認ダイアログ表示
	/// </summary>
	private void ConfirmPermitSendLocationData()
	{
		// NO just closes the dialog. YES waits for a location and then creates a nearby lobby.
		Dialog.Open("ScaleIn",
			string.Format(GameString.GetString(Common_msg.LOBBY_LOCATION_PERMISSION)),
			EX2D_DialogType.YESNO, (buttonType) =>
		{
			if (buttonType == EX2D_DialogButtonType.YES)
			{
				WaitGetLocationData(() =>
				{
					RequstCreateLobby(false, SEARCHING_TYPE.NEARING);
				});
			}
		}
		);
	}

	/// <summary>
	/// 位置情報待ち表示
	/// </summary>
	/// <param name="onSuccess"></param>
	private void WaitGetLocationData(Action onSuccess, Action onFailed = null)
	{
		// Location acquisition starts only when none has completed yet. When the wait ends, the
		// status is checked again, and onSuccess runs only when it reads COMPLETE.
		if(Singleton<LocationManager>.I.CurrentStatus != LocationManager.STATUS.COMPLETE)
		{
			Singleton<GUIManager>.I.StartCoroutine(Singleton<LocationManager>.I.StartAcquiringLocation());
		}
		Singleton<GUIManager>.I.DispConnecting(true);
		AIUtil.InvokeAfterCoroutine(this, () =>
		{
			Singleton<GUIManager>.I.DispConnecting(false);
			// Removed whatever the outcome, which releases the nearby-search button guard.
			pressedButtonSet.Remove(ButtonName_LobbySearchingReload);
			if(Singleton<LocationManager>.I.CurrentStatus == LocationManager.STATUS.COMPLETE)
			{
				// 正常終了
				if (onSuccess != null)
					onSuccess();
			}
			else
			{
				// 不正終了
				Dialog.Open("ScaleIn", string.Format(GameString.GetString(Common_msg.GET_LOCATION_DATA_FAILED)),
					EX2D_DialogType.YESNO, (buttonType) =>
				{
					// YES opens the device's location settings. onFailed runs whether YES or NO
					// was chosen.
					if (buttonType == EX2D_DialogButtonType.YES)
					{
						Native.OpenLocationSetting();
					}
					if (onFailed != null)
						onFailed();
				}
				);
			}
		}, Singleton<LocationManager>.I.IsCompleted());
	}

	/// <summary>
	/// Reacts only to items that have a ListItemCharacter with a model; any other long press is
	/// ignored.
	/// </summary>
	public override void OnButtonLongPressed(EX2D_Button iButton)
	{
		ListItemCharacter itemChar = iButton.GetComponent<ListItemCharacter>();
		if (itemChar == null || itemChar.CharaModel == null)
		{
			return;
		}
		GUIManager.GetMenu<Menu_FriendDetail>(false);
	}

	/// <summary>
	/// Forwards the drag to each page root that is active and always returns true.
	/// </summary>
	protected override bool OnTouchMoved(Vector3 inputPosition, Vector3 aDeltaPosition)
	{
		if (m_QuestSelect.activeSelf)
		{
			m_QuestScrollViewHelper.ScrollView.Scroll(inputPosition, aDeltaPosition);
		}
		if (m_HelpSelect.activeSelf)
		{
			m_HelpScrollViewHelper.ScrollView.Scroll(inputPosition, aDeltaPosition);
		}
		if (m_LobbySelect.activeSelf)
		{
			m_LobbyScrollViewHelper.ScrollView.Scroll(inputPosition, aDeltaPosition);
		}
		return true;
	}

	/// <summary>
	/// GetMenu is called with false, and the panel is closed only when a menu comes back.
	/// </summary>
	void CloseFaceUI()
	{
		Menu_Face face = GUIManager.GetMenu<Menu_Face>(false);
		if (face != null)
		{
			face.ClosePanel();
		}
	}

	#endregion

	#region Logic. Methods for sequencing

	/// <summary>
	/// TitleText is cleared first, so pages without a case hide the title. The three titled pages
	/// set the message enum's name string, and base.SetTitle runs only when that value is
	/// non-empty.
	/// </summary>
	public void SetTitle()
	{
		TitleText = null;
		switch (m_CurrentPage)
		{
		case Page.HELPSELECT:
			TitleText = Common_msg.TITLE_HELPER.ToString();
			break;
		case Page.CONFIRM:
			TitleText = Common_msg.TITLE_DEPLOY.ToString();
			break;
		case Page.LOBBY_SELECT:
			TitleText = Common_msg.LOBBY_TITLE.ToString();
			break;
		default:
			HideTitle();
			break;
		}
		if (!string.IsNullOrEmpty(TitleText))
			base.SetTitle();
	}

	private void SetBgMask()
	{
		
	}

	/// <summary>
	/// Does nothing while the creating dialog is open. Input stays disabled during the transition
	/// to Home, and ResetValues runs when it finishes.
	/// </summary>
	void HomeButtonLogic()
	{
		if (m_IsOpenedLobbyCreatingDialog)
			return;

		ControllerEnabled = false;
		Singleton<GUIBgManager>.I.Transition(this, GUIManager.GetMenu<Menu_Home>(), () =>
		{
			ResetValues();
		}, bgName: "bg_02");
	}

	/// <summary>
	/// Goes back one page. From QUESTSELECT it rebuilds the dungeon list. HELPSELECT and CONFIRM
	/// show the previous list again with its slide-in. MULTI_DUNGEONS goes Home. LOBBY_SELECT
	/// destroys the lobby cells and rebuilds the quest list from the saved dungeon index.
	/// </summary>
	void BackButtonLogic()
	{
		// Every press guard is dropped, so a request still pending when Back is pressed no longer
		// blocks its button.
		pressedButtonSet.Clear();
		uIAdviceCharacterWindow.Init();
		if (m_CurrentPage == Page.QUESTSELECT)
		{
			OpenMultiDungeonsListView();
		}
		else if (m_CurrentPage == Page.HELPSELECT)
		{
			foreach (GameObject item in m_HelpListItems)
			{
				Destroy(item);
			}
			m_HelpListItems = new List<GameObject>();

			m_CurrentPage = Page.QUESTSELECT;
			m_HelpSelect.SetActive(false);
			m_QuestSelect.SetActive(true);
			m_QuestTitle.SetActive(false);
			
			foreach (var lip in m_QuestListItems)
			{
				// Each x is set to 0 before ScrollCellAnimation records positions, so the slide
				// ends with every cell at x 0.
				Vector3 from = lip.transform.localPosition;
				from.x = 0f;
				lip.transform.localPosition = from;
			}
			ScrollCellAnimation(m_QuestListItems);

		}
		else if (m_CurrentPage == Page.CONFIRM)
		{
			ResetPlayerModels();
			m_IsHelp = false;
			
			m_CurrentPage = Page.HELPSELECT;
			m_Confirm.SetActive(false);
			m_HelpSelect.SetActive(true);
			m_QuestTitle.SetActive(true);

			foreach (var list_item in m_HelpListItems)
			{
				Vector3 from = list_item.transform.localPosition;
				from.x = 0f;
				list_item.transform.localPosition = from;
			}
			ScrollCellAnimation(m_HelpListItems);
		}
		else if (m_CurrentPage == Page.MULTI_DUNGEONS)
		{
			HomeButtonLogic();
		}
		else if (m_CurrentPage == Page.LOBBY_SELECT)
		{
			if (m_IsOpenedLobbyCreatingDialog)
				return;
			
			foreach (GameObject item in m_LobbyListItems)
			{
				Destroy(item);
			}
			m_LobbyListItems.Clear();
			
			m_CurrentPage = Page.QUESTSELECT;
			m_QuestSelect.SetActive(true);
			m_LobbySelect.SetActive(false);
			
			// The rebuild uses the saved dungeon index, so it shows the quests of the dungeon the
			// player came from.
			CreateMultiQuestScrollView(m_MultiQuest.dungeons[m_SelectedDungeonInfo.dungeon_id]);
		}
		SetTitle();
		SetBgMask();
	}

	public void ResetValues()
	{
		m_CurrentPage = Page.MULTI_DUNGEONS;
		if (m_IsHelp)
		{
			m_IsHelp = false;
			ResetPlayerModels();
		}
		
		foreach (GameObject item in m_QuestListItems)
		{
			Destroy(item);
		}
		foreach (GameObject item in m_HelpListItems)
		{
			Destroy(item);
		}
		foreach (GameObject item in m_LobbyListItems)
		{
			Destroy(item);
		}
		// The quest, help and lobby cells are destroyed first; m_DungeonListItems is only emptied.
		m_DungeonListItems.Clear();
		m_QuestListItems.Clear();
		m_HelpListItems.Clear();
		m_LobbyListItems.Clear();

		// ScrollViewのリセット
		m_HelpScrollViewHelper.Clear(true, false);
		// The quest scroll helper is not cleared here; CreateMultiDungeonScrollView and
		// CreateMultiQuestScrollView clear it when they rebuild.
		m_LobbyScrollViewHelper.Clear(true, false);
	}

	/// <summary>
	/// Uses two passes so every start x is saved before any cell moves. Cell i starts after i ×
	/// 0.05 s and takes 0.25 s. With five cells, the last starts at 0.2 s and is back in place at
	/// 0.45 s.
	/// </summary>
	private void ScrollCellAnimation(List<GameObject> cells)
	{
		var pos_xs = new List<float>();
		// 初期位置を保存して、画面外へ移動
		foreach (var cell in cells)
		{
			// cell.transform.localPositionの中身を参照してしまうので、valueのコピー
			pos_xs.Add(cell.transform.localPosition.x);
            // The cell is moved to local x = Screen.width, and its y and z are kept.
            cell.transform.localPosition = new Vector3(Screen.width, cell.transform.localPosition.y, cell.transform.localPosition.z);
		}

		// 保存した初期位置に戻す
		for (int i = 0; i < cells.Count; i++)
		{
			// Unity's boolean test on the object skips any cell destroyed before the loop reaches
			// it.
			if (!cells[i])
				continue;

			iTween.MoveTo(cells [i],
				iTween.Hash(
				"position", new Vector3(pos_xs [i], cells [i].transform.localPosition.y,
					cells [i].transform.localPosition.z),
				"time", 0.25f,
				"delay", i * 0.05f,
				"islocal", true,
				"easetype", iTween.EaseType.easeInOutQuart
				)
			);
		}
	}

	public void ResetPlayerModels()
	{
	}

	#endregion

	#region CreateScrollView



	/// <summary>
	/// Both captions are hidden first, and only the multi caption can be shown again. Its text is
	/// replaced only when a non-empty string is passed.
	/// </summary>
	private void SetCaption(bool active, string text = null)
	{
		m_QuestTitle.SetActive(false);
		m_MultiQuestTitle.SetActive(false);
		m_MultiQuestTitle.SetActive(active);
		if (!string.IsNullOrEmpty(text))
			m_MultiQuestTitle.Text.text = text;
	}

	#region OpenDungeonsViews
	private void OpenMultiDungeonsListView()
	{
        m_CurrentPage = Page.MULTI_DUNGEONS;
        m_CurrentMode = Menu_Quest.Mode.MULTI;
        m_QuestSelect.SetActive(true);
        CreateMultiDungeonScrollView(m_MultiQuest);
    }

	#endregion

	/// <summary>
	/// Builds one dungeon cell per dungeon, with the loop index as its id. A dungeon with no
	/// texture uses the text-only Setup overload. Afterwards it resizes the content, resets the
	/// scroll position, plays the slide-in, hides the event info button and removes the sub-quest
	/// button action.
	/// </summary>
	private void CreateMultiDungeonScrollView(UserMultiQuestModel multi)
	{
		m_QuestScrollViewHelper.Clear(true, false);
		m_QuestListItems.Clear();
		SetCaption(true, GameString.GetString(Common_msg.QUEST_MULTI));

        m_QuestListDialog.SetData(null, null, GameString.GetString(Common_msg.QUEST_MULTI_DESCRIPTION), 1);

        for (int i = 0; i < multi.dungeons.Count; i++)
		{
			MultiDungeonModel dungeon = multi.dungeons [i];

			GameObject oListItem = Instantiate(m_ListItemDungeonPrefab) as GameObject;
			ListItemDungeon list_item = oListItem.GetComponent<ListItemDungeon>();
			list_item.gameObject.transform.parent = m_QuestScrollViewHelper.ScrollView.transform;

			string name = dungeon.name;

			if (string.IsNullOrEmpty(dungeon.texture))
            {
				list_item.Setup(name, gameObject, "ButtonMultiDungeon", i, 1);
			}
			else
			{
				list_item.Setup(name, dungeon.texture, gameObject, "ButtonMultiDungeon", i);
			}

			m_QuestScrollViewHelper.AddItem(list_item.gameObject);

			m_QuestListItems.Add(list_item.gameObject);

			EX2D_Button button = list_item.GetComponent<EX2D_Button>();
			if (button)
			{
				button.SetScaleSetting(button.transform.localScale, button.PressedScale);
			}
		}
		m_QuestScrollViewHelper.UpdateScrollContentSize();
		m_QuestScrollViewHelper.ScrollView.ResetScrollPos();
		ScrollCellAnimation(m_QuestListItems);

		m_QuestListDialog.SetEventInfoButton(false, 0, string.Empty, 0);

		ClearPressedActionSubQuestButton();

	}

	/// <summary>
	/// The list is built only after the background change and fade-in finish. The recovery flag is
	/// cleared on first use, and the success dialog appears only when some dungeon holds at least
	/// one ticket quest. With no ticket quests the flag is cleared and no dialog is shown.
	/// </summary>
	void OpenMultiQuestView(UserMultiQuestModel multi_quest_model)
	{
		Singleton<GUIBgManager>.I.ChangeBGWithNoFade("BG_Colosseum", () =>
		{
			Singleton<GUIBgManager>.I.FadeIn(() =>
			{
				m_MultiQuestTitle.SetActive(true);
				m_MultiQuestTitle.Text.text = GameString.GetString(Common_msg.QUEST_MULTI);
				m_MultiQuest = multi_quest_model;
                foreach (var item in m_DungeonListItems)
                {
                    Destroy(item);
                }
				OpenMultiDungeonsListView();
				// チケット回復チェック
				if (m_MultiQuest.FirstTouchAfterRecovery)
				{
					m_MultiQuest.FirstTouchAfterRecovery = false;
					var has_try_num_recoverd = m_MultiQuest.dungeons.Exists((d) =>
					{
						return d.quests.Exists((q) =>
						{
							return q.isTicket;
						});
					});
					if (has_try_num_recoverd)
					{
						Dialog.OKDialog(Common_msg.RECOVER_TICKET_SUCCESS);
					}
				}
			});
		});
	}

	#endregion

	#region Lobby LogicMethods
	/// <summary>
	/// ロビー参加点滅明示ダイアログ
	/// </summary>
	/// <param name="targetUserId"></param>
	private void ShowLobbyApplyConfirmDialog(int targetUserId)
	{
		// タップされたロビーのユーザーを取得する. RequestAPIで用いる.
		UserLobby userLobby = getUserLobby(targetUserId);

		// The confirm text includes the lobby owner's name. On YES, My and MyExt are refreshed
		// before the cost checks.
		Dialog.Open("ScaleIn",
			string.Format(GameString.GetString(Common_msg.LOBBY_APPLY), userLobby.ownerUser.name),
			EX2D_DialogType.YESNO, (buttonType) =>
			{
				if (buttonType == EX2D_DialogButtonType.YES)
				{
					Singleton<LocalCacheManager>.I.My.Clear();
					RequestMy((userMyModel) =>
					{
                        Singleton<LocalCacheManager>.I.MyExt.Clear();
                        RequestMyExt((userMyExtModel) =>
                        {
                            var quest = GetQuestDataModel(m_CurrentMode, m_SelectedDungeonInfo.dungeon_id, m_SelectedDungeonInfo.balloon_id, m_SelectedDungeonInfo.quest_id);
                            // スタミナ
                            if (!quest.isTicket)
                            {
                                // Current stamina is not compared here. If it is short, the server
                                // answers the apply with a lack-of-action error, and
                                // PostApplyToUserLobby handles that.
                                if (quest.requiredAction > userMyModel.my.maxAction)
                                {
                                    Dialog.OKDialog(Common_msg.QUEST_OVER_MAX_ACTION, () =>
                                    {
                                        // After the message, GoLobbySelect fetches the lobby list
                                        // again for the same quest.
                                        GoLobbySelect(quest);
                                    });
                                }
                                else
                                {
                                    PostApplyToUserLobby(targetUserId);
                                }
                            }
                            else
                            {
                                // チケット
                                if (quest.requiredTicket <= userMyModel.my.ticketNum)
                                {
                                    // A ticket quest with enough tickets applies directly. With
                                    // too few, recovery runs, and its callback repeats the apply.
                                    PostApplyToUserLobby(targetUserId);
                                }
                                else
                                {
                                    RequestConsumables((consumables) =>
                                    {
                                        RecoverStaminaOrGuideToPurchaseGoldIfNeeded(userMyExtModel.myExt, consumables.consumables, () =>
                                        {
                                            PostApplyToUserLobby(targetUserId);
                                        }, !quest.isTicket);
                                        // The guard is removed as soon as recovery is offered,
                                        // before the player finishes it.
                                        pressedButtonSet.Remove(ButtonName_ApplyLobby);
                                    });
                                }
                            }
                        }, false);
					});
				}
				else
				{
					pressedButtonSet.Remove(ButtonName_ApplyLobby);
				}
			}
		);
	}
	/// <summary>
	///ロビー情報を一つ取り出して返す
	/// </summary>
	/// <returns>ユーザーロビー</returns>
	/// <param name="targetUserId">目標となるロビーのユーザーID</param>
	private UserLobby getUserLobby(int targetUserId)
	{
		// A linear search over the loaded list; it returns null when no lobby has that owner user
		// id.
		var lobbies = m_UserLobbyList.lobbies.Count();
		for (int i = 0; i < lobbies; i++)
		{
			var lobby = m_UserLobbyList.lobbies [i];
			if (lobby.userId == targetUserId)
			{
				return lobby;
			}
		}
		return null;
	}
	/// <summary>
	/// プレイヤーをロビーに参加させるサーバーへのリクエスト
	/// </summary>
	/// <param name="targetUserId">目標となるロビーのユーザーID</param>
	private void PostApplyToUserLobby(int targetUserId)
	{
		//progress表示
		Singleton<GUIManager>.I.DispConnecting(true);
		// Sends the owner's user id, the reusable request token and the device UUID. Every
		// response first removes the ApplyLobby guard and hides the connecting overlay, and then
		// branches on the error code.
		Singleton<HTTPRequest2>.I.RequestAPI<UserLobbyApplyModel>("/coop/apply",
			HTTP.MakePostParams2(new string[]{
				"targetUserId", targetUserId.ToString(),
                "token", GetLobbyRequestToken(),
                "tid", Native.GetUUID(),
            }),
			(result) =>
			{
				pressedButtonSet.Remove(ButtonName_ApplyLobby);
				//Progress OFF
				Singleton<GUIManager>.I.DispConnecting(false);
				//エラーコードチェック
				var error_code = result.GetErrorCode();
				switch (error_code)
				{
				case ErrorCode.NON_ERROR:
					// The token is cleared only on success, so failed attempts and their retries
					// all send the same token.
					ClearLobbyRequestToken();
					LoadCoopBattleScene(result.userLobby);
					break;
				case ErrorCode.ERR_QUEST_LACK_ACTION:	//quest開始時点で行動力不足
				case ErrorCode.ERR_COOP_CHECK_LACK_ACTION:	//lobby作成時クエスト開始時行動力不足
					Singleton<LocalCacheManager>.I.My.Clear();
					RequestMy((userMyModel) =>
					{
						var quest = GetQuestDataModel(m_CurrentMode, m_SelectedDungeonInfo.dungeon_id, m_SelectedDungeonInfo.balloon_id, m_SelectedDungeonInfo.quest_id);
						// This is the same over-maximum check as before applying. Below the
						// maximum, recovery is offered and then the apply is repeated.
						if (quest.requiredAction > userMyModel.my.maxAction)
						{
							Dialog.OKDialog(Common_msg.QUEST_OVER_MAX_ACTION, () =>
							{
								GoLobbySelect(quest);
							});
						}
						else
						{
                            Singleton<LocalCacheManager>.I.MyExt.Clear();
                            RequestMyExt((userMyExtModel) =>
                            {
                                RequestConsumables((consumables) =>
                                {
                                    RecoverStaminaOrGuideToPurchaseGoldIfNeeded(userMyExtModel.myExt, consumables.consumables, () =>
                                    {
                                        PostApplyToUserLobby(targetUserId);
                                    }, !quest.isTicket);
                                });
                            }, false);
						}
					});
					break;
				// Ticket shortage goes to recovery in ticket mode (isStamina false), and then the
				// apply is repeated.
				case ErrorCode.ERR_COOP_CHECK_LACK_TICKET:
					Singleton<LocalCacheManager>.I.MyExt.Clear();
					RequestMyExt((userMyExtModel) =>
					{
						RecoverStaminaOrGuideToPurchaseGoldIfNeeded(userMyExtModel.myExt, null, () =>
						{
							PostApplyToUserLobby(targetUserId);
						}, false);
					}, false);
					break;
				default:
					//チケット、行動力以外のエラー
					Dialog.ErrorDialog(result, (errorCode) =>
					{
						// Only ERR_UNKNOWN leaves the menu, through a transition to the opening
						// menu with ResetValues afterwards.
						if (errorCode == ErrorCode.ERR_UNKNOWN)
						{
							Singleton<GUIBgManager>.I.Transition(this, GUIManager.GetMenu<Menu_Opening>(), () => ResetValues());
						}
					});
					break;
				}
			}
		);
	}

	#endregion

	/// <summary>
	/// Builds the quest list and then turns on the event info button with the dungeon's news data.
	/// </summary>
	private void CreateMultiQuestScrollView(MultiDungeonModel dungeon)
	{
		CreateMultiQuestScrollView(dungeon.quests, dungeon.name, dungeon.msg);
		m_QuestListDialog.SetEventInfoButton(true, dungeon.NewsId, dungeon.NewsTexture, dungeon.NewsTextureVersion);
	}

	private void CreateMultiQuestScrollView(List<QuestDataModel> quests,
		string dungeonName, string charaMsg)
	{
		m_QuestScrollViewHelper.Clear(true, false);
		m_QuestListItems.Clear();
		
		var amsg = GameString.GetString(Common_msg.QUEST_MULTI_SELECT_DIFFICULTY);
		// A dungeon's own message replaces the default difficulty prompt, after
		// GameString.DecodeString decodes it.
		if (!string.IsNullOrEmpty(charaMsg))
			amsg = GameString.DecodeString(charaMsg);
		m_QuestListDialog.SetData(null, dungeonName, amsg, 1);
		
		// クエスト情報を読み込む
		for (int i = 0; i < quests.Count; i++)
		{
			GameObject oListItem = Instantiate(m_ListItemQuestPrefab) as GameObject;
			oListItem.gameObject.name = ButtonName_Quest;
			oListItem.GetComponent<EX2D_Button>().CallBackClass = gameObject;
			// The id is the quest's id, not its index. ButtonQuest handling passes it to
			// GetQuestDataModel as the quest id.
			oListItem.GetComponent<EX2D_Button>().id = quests[i].id;
			oListItem.transform.parent = m_QuestScrollViewHelper.ScrollView.transform;
			ListItemQuest list_item = oListItem.GetComponent<ListItemQuest>();
			list_item.SetData(Menu_Quest.Mode.MULTI, quests[i], quests[i].addMsg, quests[i].sub);

            m_QuestScrollViewHelper.AddItem(oListItem);
			
			m_QuestListItems.Add(oListItem);

			EX2D_Button button = oListItem.GetComponent<EX2D_Button>();
			if (button)
			{
				button.SetScaleSetting(button.transform.localScale, button.PressedScale);
			}
		}
		m_QuestScrollViewHelper.UpdateScrollContentSize();
		m_QuestScrollViewHelper.ScrollView.ResetScrollPos();
		ScrollCellAnimation(m_QuestListItems);

		SetPressedActionSubQuestButton(quests);
	}

	/// <summary>
	/// Returns early when there is no model or no lobby list, and then leaves the current cells as
	/// they are. Each cell's id is the owner's userId, which getUserLobby searches for after a tap.
	/// </summary>
	private void CreateLobbyScrollView()
	{
		if (m_UserLobbyList == null || m_UserLobbyList.lobbies == null)
		{
			return;
		}

		var lobby_lists = m_UserLobbyList.lobbies;

		m_LobbyScrollViewHelper.Clear(true, false);
		m_LobbyListItems.Clear();
		m_LobbyScrollViewHelper.Clear(true, false);
		
		// ロビーリストを読み込む
		for (int i = 0; i < lobby_lists.Count; i++)
		{
			UserLobby aLobby = lobby_lists [i];
			GameObject oListItem = Instantiate(m_listItemLobbyPrefab) as GameObject;
			oListItem.gameObject.name = "ButtonLobby";
			// The lobby button's callback target is this menu.
			oListItem.GetComponent<EX2D_Button>().CallBackClass = gameObject;
			oListItem.GetComponent<EX2D_Button>().id = lobby_lists [i].userId;
			oListItem.transform.parent = m_LobbyScrollViewHelper.ScrollView.transform;
			var list_item = oListItem.GetComponent<ListItemLobby>();
			list_item.SetData(lobby_lists [i], this, LayerMaskDef.GUIClip);

			m_LobbyScrollViewHelper.AddItem(oListItem, true, true);
			
			m_LobbyListItems.Add(oListItem);

			// 近距離タイプ
			if (aLobby.isNear)
			{
				// Lobbies marked isNear show the IconNear child of their cell.
				var iconNear = oListItem.transform.FindChild("IconNear").gameObject;
				iconNear.SetActive(true);
			}
		}
		// The helper is updated in this order: content size, start position, item positions,
		// scroll position, clipper. The slide-in runs last, from the final positions.
		m_LobbyScrollViewHelper.UpdateScrollContentSize();
		m_LobbyScrollViewHelper.UpdateStartPosition();
		m_LobbyScrollViewHelper.RepositionItems();
		m_LobbyScrollViewHelper.ScrollView.ResetScrollPos();
		m_LobbyScrollViewHelper.UpdateClipper();
		ScrollCellAnimation(m_LobbyListItems);
	}

	#region Dialog

	void ShowDialogForConfirmCreateLobby()
	{
		Dialog.Open(
			"None",
			GameString.GetString(Common_msg.COOP_LOBBY_CREATE_CONFIRM),
			EX2D_DialogType.YESNO,
			(buttonType) =>
			{
				// YES sends wf "1" and NO sends "0". Either answer creates the lobby and goes to
				// the battle.
				var isCheck = false;
				if (buttonType == EX2D_DialogButtonType.YES)
				{
					isCheck = true;
				}
				RequstCreateLobby(isCheck);
			});
	}
    #endregion Dialog

	#region WebAPI
	/// <summary>
	/// ロビー作成リクエスト
	/// </summary>
	/// <param name="withFriend">ユーザのロビー条件に友達・未定とありで行うか</param>
	/// <param name="searchingType">作成者の位置情報取得状態</param>
	private void RequstCreateLobby(bool withFriend, SEARCHING_TYPE searchingType = SEARCHING_TYPE.NORMAL)
	{
		// Always passes battleScene true, so success loads the battle right away.
		RequstCreateLobbyEx(withFriend, searchingType, true);
	}

	/// <summary>
	/// Input is disabled from here until the response arrives. Both request forms send questId, the
	/// token, wf and the device UUID. The nearby form also sends latitude, longitude, a location
	/// hash and near "1".
	/// </summary>
	private void RequstCreateLobbyEx(bool withFriend, SEARCHING_TYPE searchingType , bool battleScene = true)
	{
		ControllerEnabled = false;
		Dictionary<string, string> requestParams;
		if (searchingType == SEARCHING_TYPE.NEARING)
		{
			requestParams = HTTP.MakePostParams2(
				new string[] {
					"questId", m_SelectedDungeonInfo.quest_id.ToString(),
					"token", GetLobbyRequestToken(),
					"wf", (withFriend) ? "1" : "0",
					"lat", Singleton<LocationManager>.I.Latitude.ToString(),
					"lon", Singleton<LocationManager>.I.Longitude.ToString(),
					"hash", Singleton<LocationManager>.I.GenerateLocationDataHash(),
					"near", "1",
                    "tid", Native.GetUUID(),
            }
			);
		}
		else
		{
			requestParams = HTTP.MakePostParams2(
                new string[] {
                    "questId", m_SelectedDungeonInfo.quest_id.ToString(),
					"token", GetLobbyRequestToken(),
					"wf", (withFriend) ? "1" : "0",
                    "tid", Native.GetUUID(),
            }
			);
		}
        
		Singleton<GUIManager>.I.DispConnecting(true);
		Singleton<HTTPRequest2>.I.RequestAPI<UserLobbyModel>("/coop/create",
			requestParams,
			(result) =>
			{
				ControllerEnabled = true;
				// ロード中のフレームを解除する
				Singleton<GUIManager>.I.DispConnecting(false);
				// エラーコードチェック
				var error_code = result.GetErrorCode();
				switch (error_code)
				{
				case ErrorCode.NON_ERROR:	//非エラー
					ClearLobbyRequestToken();
					// battleScene true loads the battle now. Otherwise the lobby is stored and the
					// pending callback, the invitation window for friend play, runs.
					if (battleScene)
					{
						LoadCoopBattleScene(result.userLobby);
					}
					else
					{
						// The invitation window opens only after m_UserLobby holds this lobby.
						m_UserLobby = result.userLobby;
						if (m_OnFriendLobbyCreated != null)
						{
							// The callback is copied and the field cleared before it runs, so it
							// runs at most once, even if it leads to another create.
							var onCreated = m_OnFriendLobbyCreated;
							m_OnFriendLobbyCreated = null;
							onCreated();
						}
					}
					break;
				case ErrorCode.ERR_QUEST_LACK_ACTION:	//quest開始時点で行動力不足
				case ErrorCode.ERR_COOP_CHECK_LACK_ACTION:	//lobby作成時クエスト開始時行動力不足

					Singleton<LocalCacheManager>.I.My.Clear();
					RequestMy((userMyModel) =>
					{
						var quest = GetQuestDataModel(m_CurrentMode, m_SelectedDungeonInfo.dungeon_id, m_SelectedDungeonInfo.balloon_id, m_SelectedDungeonInfo.quest_id);
						// チケット
						if (quest.isTicket)
						{
                            Singleton<LocalCacheManager>.I.MyExt.Clear();
                            RequestMyExt((userMyExtModel) =>
							{
								RecoverStaminaOrGuideToPurchaseGoldIfNeeded(userMyExtModel.myExt, null, () =>
								{
									RequstCreateLobby(withFriend, searchingType);
								}, false);
							}, false);
						}
						else
						{
                            // For a stamina quest, a quest over maxAction only gets a message.
                            // Otherwise recovery runs, and its callback repeats the create with
                            // the same settings.
                            if (quest.requiredAction > userMyModel.my.maxAction)
							{
								SnsInitialize();
								Dialog.OKDialog(Common_msg.QUEST_OVER_MAX_ACTION);
							}
							else
							{
                                Singleton<LocalCacheManager>.I.MyExt.Clear();
                                RequestMyExt((userMyExtModel) =>
								{
									RequestConsumables((consumables) =>
									{
										RecoverStaminaOrGuideToPurchaseGoldIfNeeded(userMyExtModel.myExt, consumables.consumables, () =>
										{
											RequstCreateLobby(withFriend, searchingType);
										});
									});
								}, false);
							}
						}
					});
					break;
				// Both ticket errors go to recovery in ticket mode, and then the create is
				// repeated.
				case ErrorCode.ERR_QUEST_LACK_TICKET:
				case ErrorCode.ERR_COOP_CHECK_LACK_TICKET:
					Singleton<LocalCacheManager>.I.MyExt.Clear();
					RequestMyExt((userMyExtModel) =>
					{
						RecoverStaminaOrGuideToPurchaseGoldIfNeeded(userMyExtModel.myExt, null, () =>
						{
							RequstCreateLobby(withFriend, searchingType);
						}, false);
					}, false);
					break;
				// YES on the server's message opens the app's store page.
				case ErrorCode.ERR_COOP_CREATE_WITH_FRIEND_NOT_LATEST_VERSION:	//非最新バージョンによる友達と遊ぶ作成エラー
					SnsInitialize();
					Dialog.Open("NONE", result.GetErrorMessage(), EX2D_DialogType.YESNO, (buttonType) =>
                    {
                        if (buttonType == EX2D_DialogButtonType.YES)
                        {
                            Native.LaunchMyselfMarket();
                        }
                    });
					break;
				default:
					SnsInitialize();
					Dialog.ErrorDialog(result, (errorCode) =>
					{
						if (errorCode == ErrorCode.ERR_UNKNOWN)
						{
							Singleton<GUIBgManager>.I.Transition(this, GUIManager.GetMenu<Menu_Opening>(), () => ResetValues());
						}
					});
					break;
				}
			}
		);
	}
	#endregion WebAPI

	#region マルチダンジョン後
	/// <summary>
	/// 武器かアクセサリの枠が一個以下になっていればエラーを返す
	/// </summary>
	/// <param name="myModel"></param>
	/// <returns></returns>
    private bool CheckAndWarningFullOfItem(MyModel myModel)
	{
        // For example, a boxCount of 100 with 100 counted equipments counts as full. The first
        // delegate closes the dialog and moves to Menu_DisintMulti; the other two only reset and
        // close it. It returns true so the caller stops.
        if(myModel.boxCount <= m_EquipmentsModel.WithoutPlainCount())
        {
            var boxFullDialog = GUIManager.GetMenu<Menu_BoxFullDialog>();
            boxFullDialog.SetDelegates(() =>
            {
                boxFullDialog.Reset();
                boxFullDialog.ClosePanel();
                Singleton<GUIBgManager>.I.Transition(this, GUIManager.GetMenu<Menu_DisintMulti>(), () =>
                {
                    ResetValues();
                }, bgName: "bg_party");
            }, () =>
            {
                boxFullDialog.Reset();
                boxFullDialog.ClosePanel();
            }, () =>
            {
                boxFullDialog.Reset();
                boxFullDialog.ClosePanel();
            });
            boxFullDialog.bgMaskColliderLayer = LayerMaskDef.GUIClip;
            boxFullDialog.SetParentGUIController(this);
            boxFullDialog.OpenPanel();
            return true;
        }
		return false;
	}

	/// <summary>
	/// スタミナかチケットが足りなかった時に回復のための誘導をする
	/// </summary>
	/// <param name="myExtModel"></param>
	/// <param name="consumables"></param>
	private void RecoverStaminaOrGuideToPurchaseGoldIfNeeded(MyExtModel myExtModel, List<ConsumableModel> consumables, Action onPurchased, bool isStamina = true)
	{
		// Wraps the shared recovery flow with this menu's handlers. OK resets the SNS window,
		// close hides the creating dialog and opens the shop, and back closes the face UI.
		// isStamina defaults to true; the ticket paths pass false.
		RecoverStaminaOrGuideToPurchaseGoldIfNeeded(myExtModel, consumables, () =>
		{
			//ダイアログOKボタンを押した時
			// 一応SNSの表示を閉じておく
			SnsInitialize();
		}, () =>
		{
			//閉じるボタンを押した時
			HideLobbyCreatingDialog();
			ShowShop(null);
		}, onPurchased, () =>
		{
			//戻るボタンを押した時
			CloseFaceUI();
		}, isStamina);
	}
	#endregion

	/// <summary>
	/// dungeonId is used as an index into the dungeon list. The result is the first quest with a
	/// matching id, or null when none matches.
	/// </summary>
	private QuestDataModel GetQuestDataModel(Menu_Quest.Mode mode, int dungeonId, int balloonId, int questId)
	{
		// MultiでtargetQuestsを上書き
		var dungeon_quests = m_MultiQuest.dungeons[dungeonId].quests;
		// FirstOrDefault gives null when the id is not in this dungeon's quests.
		var result = dungeon_quests.Where(q => q.id == questId).FirstOrDefault();

		return result;
	}

	/// <summary>
	/// ロビーに移動して、難易度やコメント表示の準備をする
	/// </summary>
	/// <param name="quest">Quest.</param>
	private void GoLobbySelect(QuestDataModel quest)
	{
		
		//progress表示
		Singleton<GUIManager>.I.DispConnecting(true);
		
		// The page and title are switched before the request. The quest list stays visible until
		// the search response arrives.
		m_CurrentPage = Page.LOBBY_SELECT;
		SetTitle();
		SetBgMask();
		
		GetLobbyData(quest);
		
		Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.Click);
	}

	#region Lobby Network
	/// <summary>
	/// ロビー取得
	/// </summary>
	/// <param name="quest">Quest.</param>
	private void GetLobbyData(QuestDataModel quest, SEARCHING_TYPE searchingType = SEARCHING_TYPE.NORMAL)
	{
		// The lobby scroll helper is cleared before the request is sent.
		m_LobbyScrollViewHelper.Clear(true, false);

		// Switches from the quest page to the lobby page and builds the cells. It runs only on a
		// success response or a not-found response.
		var CreateLobbyList = new Action<UserLobbyListModel>((lobby_list_model) =>
		{
			m_UserLobbyList = lobby_list_model;
			
			m_QuestSelect.SetActive(false);
			m_LobbySelect.SetActive(true);
			
			CreateLobbyScrollView();
		});

		var path = "/coop/search";
		Dictionary<string, string> requestParams;
		// A nearby search uses /coop/searchnear with type "0" and the player's location. A normal
		// search uses /coop/search with type "1".
		if (searchingType == SEARCHING_TYPE.NEARING)
		{
			requestParams = HTTP.MakePostParams2(
				"type", 0.ToString(),
				"lat", Singleton<LocationManager>.I.Latitude.ToString(),
				"lon", Singleton<LocationManager>.I.Longitude.ToString(),
				"hash", Singleton<LocationManager>.I.GenerateLocationDataHash()
			);
			path = "/coop/searchnear";
		}
		else
		{
			requestParams = HTTP.MakePostParams2(
				"type", 1.ToString()
			);
		}

		//progress表示
		Singleton<GUIManager>.I.DispConnecting(true);
		// The quest id is appended to the path; for quest 12 the normal search calls
		// /coop/search/questId/12.
		Singleton<HTTPRequest2>.I.RequestAPI<UserLobbyListModel>(path + "/questId/" + quest.id,
			requestParams,
			(result) =>
			{
				// ロード中のフレームを解除する
				Singleton<GUIManager>.I.DispConnecting(false);
				// Both search guards and the quest guard are released on every response, including
				// errors.
				pressedButtonSet.Remove(ButtonName_Quest);
				pressedButtonSet.Remove(ButtonName_LobbySearchingReload);
				var error_code = result.GetErrorCode();
				switch (error_code)
				{
				case ErrorCode.NON_ERROR:	//非エラー
					CreateLobbyList(result);
					// A success with an empty list still builds the empty lobby page, then shows
					// the not-found dialog and the no-lobby advice.
					if (result.lobbies == null || result.lobbies.Count <= 0)
					{
						Dialog.Open ("None",
							GameString.GetString (Common_msg.LOBBY_NOT_FOUND),
							EX2D_DialogType.OK,
							(ret) => {});
						uIAdviceCharacterWindow.SetText(GameString.GetString(Common_msg.COOP_NO_LOBBY), false);
						uIAdviceCharacterWindow.Show();
					}
					else
					{
						uIAdviceCharacterWindow.Init();
					}
					break;
				// Not-found also shows the lobby page, using whatever list the response holds,
				// next to the server's error dialog.
				case ErrorCode.ERR_COOP_SEARCH_NOT_FOUND_LOBBY: // ロビーが見つからない
					CreateLobbyList(result);
					uIAdviceCharacterWindow.SetText(GameString.GetString(Common_msg.COOP_NO_LOBBY), false);
					uIAdviceCharacterWindow.Show();
					Dialog.ErrorDialog(result, (errorCode) => { });
					break;
				default:	//エラー表示
					Dialog.ErrorDialog(result, (errorCode) =>
					{
						if (errorCode == ErrorCode.ERR_UNKNOWN)
						{
							ReturnTitle();
						}
					});
					break;
				}	
			}
		);

	}

	private string GetLobbyRequestToken()
	{
		// A token is generated only when none is held, so it stays the same until
		// ClearLobbyRequestToken empties it.
		if (m_LobbyRequestToken == string.Empty)
		{
			m_LobbyRequestToken = Singleton<LoginManager>.I.GenerateToken();
		}
		return m_LobbyRequestToken;
	}

	private void ClearLobbyRequestToken()
	{
		m_LobbyRequestToken = string.Empty;
	}

	/// <summary>
	/// 協力バトルへ移行
	/// </summary>
	/// <param name="userLobby">ロビーデータ</param>
	public void LoadCoopBattleScene(UserLobby userLobby)
	{
        // Earlier battle saves are cleared, and the MULTI type and lobby are stored in
        // DataTransferManager for the battle scene.
        BattleSaveHelper.ClearBattleSaves();
        Singleton<DataTransferManager>.I.BattleType = DataTransferManager.BATTLE_TYPE.MULTI;
		Singleton<DataTransferManager>.I.LobbyModel = userLobby;
        ToChangeBattleScene();
	}

	private void ToChangeBattleScene()
	{
		// The menu closes and the battle scene loads only after the fade-out completes. Closing
		// triggers OnClosed and therefore ResetValues.
		Singleton<GUIBgManager>.I.FadeOut(() =>
		{
			ClosePanel("None");
			Singleton<Sounds>.I.UnloadUIBGM();
			Singleton<SceneManager>.I.Load(SceneManager.Scene.Battle);
		});
	}
	#endregion

	#region Shop
	// ショップへ遷移(ショップを開く前に、情報クレジット下部のボタンを切り替えて戻れるようにしておく)
	public override void ShowShop(Action complete_fade_out = null)
	{
		// The footer is handed to the shop while it is open, and the quest list dialog is hidden.
		// EscapeEvent gives the footer back to this menu, shows the quest list dialog again and
		// rebuilds the quest list from the saved dungeon index.
		var menu_shop = GUIManager.GetMenu<Menu_Shop>();
		menu_shop.EnableBackground(true);
		menu_shop.OpenPanel();
		GUIManager.CloseFooter();
		GUIManager.OpenFooter(menu_shop, LayerMaskDef.GUIOverClip, () => menu_shop.OnEscape());
		menu_shop.EscapeEvent = () =>
		{
			menu_shop.ClosePanel();
			HideTitle();
			GUIManager.CloseFooter();
			GUIManager.OpenFooter(this, BackButtonLogic, () => HomeButtonLogic());
			m_QuestListDialog.gameObject.SetActive(true);
			CreateMultiQuestScrollView(m_MultiQuest.dungeons[m_SelectedDungeonInfo.dungeon_id]);
		};
		m_QuestListDialog.gameObject.SetActive(false);
	}
	#endregion

	public void ShowLobbyCreatingDialog()
	{
		m_LobbyCreatingDialog.SetActive(true);
		m_IsOpenedLobbyCreatingDialog = true;
		// The scale is set to zero before the tween, so the dialog grows from nothing to its
		// cached scale in 0.3 s.
		m_LobbyCreatingDialog.transform.localScale = Vector3.zero;
		iTween.ScaleTo(m_LobbyCreatingDialog,
			iTween.Hash(
				"scale", m_LobbyCreatingDialogScale,
				"islocal", true,
				"easetype", iTween.EaseType.easeInOutQuart,
				"time", 0.3f
			)
		);
	}

	public void HideLobbyCreatingDialog()
	{
		iTween.ScaleTo(m_LobbyCreatingDialog,
			iTween.Hash(
				"scale", Vector3.zero,
				"islocal", true,
				"easetype", iTween.EaseType.easeInOutQuart,
				"time", 0.2f,
				"oncomplete", (Action)(() =>
				{
					// The flag is cleared only here, so Back and Home stay blocked during the 0.2
					// s shrink.
					m_LobbyCreatingDialog.SetActive(false);
					m_IsOpenedLobbyCreatingDialog = false;
				})
			)
		);
	}

	void SetPressedActionSubQuestButton(List<QuestDataModel> quests)
	{
		Action pressed_button_action = null;
		// Cells without a ListItemQuest component are dropped from the list.
		var liq_list = m_QuestListItems.ConvertAll((item) => item.GetComponent<ListItemQuest>()).FindAll(liq => liq != null);
		// True when any quest has at least one visible sub quest.
		var hasVisibleSub = quests.Exists(q => q != null && q.sub != null && q.sub.Exists(s => s.IsVisible));

		// When no quest has a visible sub quest, the action stays null, which clears the dialog's
		// sub-quest button action. Otherwise the action toggles the draw group on every quest
		// cell.
		if (liq_list != null && liq_list.Count > 0)
		{
			// 期間限定があれば対応するボタンのデリゲートを設定
			if (hasVisibleSub)
			{
				pressed_button_action = () =>
				{
					liq_list.ForEach((q) =>
					{
						q.SwitchDrawGrp();
					});
				};
			}
		}

		m_QuestListDialog.SetPressedActionSubQuestButton(pressed_button_action);
	}

	void ClearPressedActionSubQuestButton()
	{
		m_QuestListDialog.SetPressedActionSubQuestButton(null);
	}

	/// <summary>
	/// アイテムデータの取得リクエスト
	/// </summary>
	/// <param name="idList">問い合わせる対象IDのリスト</param>
	/// <param name="onReqestAPIFinished">ロード完了後の処理.</param>
	void RequestItems(List<int> idList, Action<ItemModels> onReqestAPIFinished)
	{
		// リストの各IDをstrjoinで繋げる
		string idsStr = string.Empty;
		if (idList != null)
		{
			// For example, ids [3, 7, 10] become "3,7,10".
			idsStr = string.Join(",", idList.ConvertAll((n) => n.ToString()).ToArray());
		}

		var args = new Dictionary<string, string>();
		// A null or empty list sends no ids parameter at all.
		if (!string.IsNullOrEmpty(idsStr))
			args.Add("ids", idsStr);

		Singleton<HTTPRequest2>.I.RequestAPI<ItemModels>("/item/list", args, (items) =>
		{
			// An error response goes to LoadingErrorOccured, and the callback is not run.
			if (items.IsError())
			{
				LoadingErrorOccured(items);
				return;
			}
			if (onReqestAPIFinished != null)
				onReqestAPIFinished(items);
		});
	}
}
