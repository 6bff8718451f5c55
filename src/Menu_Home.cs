/*
 * Runs the home screen: it loads the user's data and characters, shows them on a draggable ring,
 * and sends the player on to the other menus. LoadAPIData chains an asset bundle check, /user/my,
 * /user/myext, /chara/list, a resource load and /user/home, and the first error at any step stops
 * the chain. OnLoadedData then rebuilds the character ring, applies tutorial button locks and
 * blink shaders, and opens the news once per session. OnOpened chooses between the tutorial, a
 * login bonus request and the server banner. OnUpdateSub counts down the bonus timer, fades an
 * expired banner and jumps to the login bonus menu once a reward has been handed out. Every
 * transition away passes OnCompleteFadeOut, which closes the model and header panels that
 * LoadAPIData opened.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Menu_Home : EX2D_GUIController 
{
	/// <summary>
	/// Only the values 0 and 1 are used: InitLoginBonusIcon sets 1 when the bonus response lists
	/// distributed items, and OnUpdateSub sets it back to 0 right before it switches menus, so each
	/// response causes at most one jump.
	/// </summary>
	private int getDailyRewardFlag = 0;	// プレゼントボックスにアイテムがあるか検知用.

	/// <summary>
	/// -1 means no choice yet, and OnLoadedData then picks the leader's index. Initialize does not
	/// touch this field, so a choice survives a reload of the menu.
	/// </summary>
	public int selectedIndex = -1;
	
	public GameObject BannerLocator;
	public GameObject BannerPrefab;
	/// <summary>
	/// Built by ResetBanner under BannerLocator and destroyed only through DestroyBanner, which
	/// also nulls it. While it is null, banner taps, fading and SetActiveBanner do nothing.
	/// </summary>
	GameObject m_BannerObject;
	
	/// <summary>
	/// Holds one entry for each character instance from CreateUIPlayers that has a UIPlayer
	/// component; ResetUIPlayers destroys their objects.
	/// </summary>
	readonly List<UIPlayer> m_UICharacters = new List<UIPlayer>(); // 操作キャラ
	
	CharaModels m_Characters;
	UserHomeModel m_UserHome;
	MyModel m_MyModel;
	MyExtModel m_MyExtModel;
	
	Menu_Model			m_MenuModel;
	Menu_Header			m_MenuHeader;
	[SerializeField] GameObject m_UIPlayer;

	UIPlayer m_PlayerModel;

	[SerializeField] GameObject m_ButtonEquip;
	[SerializeField] GameObject m_ButtonGacha;
	[SerializeField] GameObject m_ButtonQuest;
	[SerializeField] GameObject m_ButtonCoop;
	[SerializeField] GameObject m_ButtonShop;
	
	[SerializeField] GameObject m_ButtonBattleInvite;
	
	[SerializeField] EX2D_Ring m_ScrollRing;
	[SerializeField] float m_ToggleTweenSpeed = 0;	
	[SerializeField] iTweenEvent m_FacebookRequestTween; // iTween表示要素
	[SerializeField] exSpriteFont m_TextFacebookRequestNum;
	public TextMesh m_TextLoginBonusTime;

	GameObject m_LoginBonusItem;

	/// <summary>
	/// Stays true until /user/home reports otherwise. When it is false, PressCoopButton shows a
	/// dialog instead of opening the lobby.
	/// </summary>
	bool m_CanMultiPlay = true;

	/// <summary>
	/// Static, so it outlives instances of this menu for the whole app session. It turns true only
	/// when the news webview opened by OnLoadedData closes; until then every load reopens the news
	/// and the login bonus jump waits.
	/// </summary>
	static bool m_HomeNewsFlag;

	/// <summary>
	/// Each entry's key is matched against the server's btnBnrs keys, ignoring case, in
	/// LoadAPIData. PlayFloatTween animates every entry's sprite.
	/// </summary>
	[SerializeField]
	List<EventMsg> m_BannerList = new List<EventMsg>();

	[System.Serializable]
	public class EventMsg
	{
		public string key;
		public PrefabLocator locator;
		public string path;
	}


	/// <summary>
	/// Both fields are in seconds. DrawNormalDate fills them from the bonus response, and
	/// OnUpdateSub recomputes the remainder every frame against the server clock.
	/// </summary>
	int				   m_RemainingSec;                      //ログインボーナス残り時間
	int				   m_NextBonusTime;                    // ボーナスの付与先の時間

	/// <summary>
	/// Stays true while BannerFadeOut runs, so OnUpdateSub does not start a second fade on the
	/// following frames.
	/// </summary>
	bool bannerFading = false;

	/// <summary>
	/// Only resets the ring and drops references here; ClearUIPlayers destroys the old ring objects
	/// later. The invite button stays hidden until /user/home reports an invite.
	/// </summary>
	void Initialize()
	{
		m_ScrollRing.Reset();
		m_UICharacters.Clear();
		bannerFading = false;
        m_ButtonBattleInvite.SetActive(false);


	}

	#region APIData

	/// <summary>
	/// Each nested request starts only after the one before it succeeded; any error goes to
	/// LoadingErrorOccured and the chain stops there. The connecting indicator switched on below is
	/// switched off only in the final /user/home callback.
	/// </summary>
	protected override void LoadAPIData()
	{
		// 初期化
		this.Initialize();
		this.gameObject.SetActive(true);
		Singleton<Sounds>.I.PlayBGM(BGMClips.BGM_Menu_DL);
		
		// ぽよぽよモデルの読み込み
		m_MenuModel = GUIManager.GetMenu<Menu_Model>(false);
		if (m_MenuModel != null) {
			m_MenuModel.OpenPanel("None", true);
		}

		// The header is looked up once and then kept for later loads.
		if (m_MenuHeader == null) {
			m_MenuHeader = GUIManager.GetMenu<Menu_Header>(false);
		}
		if (m_MenuHeader != null) 
		{
			// One callback pair turns ControllerEnabled and the banner off and then back on.
			// OnUpdateSub's login bonus jump waits for ControllerEnabled, so a jump cannot happen
			// while input is off.
			m_MenuHeader.OpenPanel(this, OnCompleteFadeOut, () => {
				ControllerEnabled = false;
				SetActiveBanner(false);
			}, () => {
				ControllerEnabled = true;
				SetActiveBanner(true);
			}, () => { SetActiveBanner(false); }, OnGoogleGameServiceDialogClosed);
		}

		m_ConnectCount++;
		GUIManager.I.DispConnecting(true);


		Singleton<GUIBgManager>.I.CheckBackgroundFiles();
		
		// マップアセットバンドルのロード完了
		Singleton<LoginManager>.I.CheckAndDownloadAssetBundle(() =>
		{
			// ユーザーステータス
			HTTPRequest2.I.RequestAPI<UserMyModel>("/user/my", (UserMyModel mymodel) =>
			{
				if (mymodel.IsError()) {
					LoadingErrorOccured(mymodel);
					return;
				}
				this.m_MyModel = mymodel.my;
				// ユーザーステータス拡張
				HTTPRequest2.I.RequestAPI<UserMyExtModel>("/user/myext", (UserMyExtModel myext) =>
				{
					if (myext.IsError()) {
						LoadingErrorOccured(myext);
						return;
					}
					this.m_MyExtModel = myext.myExt;
					// キャラ一覧
					HTTPRequest2.I.RequestAPI<CharaModels>("/chara/list", (CharaModels chara_models) =>
					{
						if (chara_models.IsError()) {
							LoadingErrorOccured(chara_models);
							return;
						}
						this.m_Characters = chara_models;
					
						// キャラクターのロード
						List<LoadCommand> loadCommands = new List<LoadCommand>();
						// Each character adds its own load commands, and the home map is added as
						// one more command keyed "map_home", so a single Load call fetches
						// everything.
						foreach (var c in m_Characters.charas) 
						{
							loadCommands.AddRange (c.GetLoadCommandList());
						}
						var key_map_home = "map_home";

						var asset = Singleton<LoginManager>.I.DownloadAssetBundleList.Find(asset2 => asset2.name.Equals(key_map_home));
						// Falls back to version 1 when the downloaded bundle list has no
						// "map_home" entry.
						int maphome_ver = asset == null ? 1 : asset.version;
						// map読み込みのコマンドを追加
						loadCommands.Add(new LoadCommand(key_map_home,maphome_ver));

						Singleton<ResourceManager>.I.Load(loadCommands, (resources) =>
					    {
							bool loadFailed = false;
							// The load counts as failed if the dictionary is null or any single
							// resource is null. Either case is reported as an asset download
							// timeout.
							if (resources == null) { //読み込み失敗
								loadFailed = true;
							}
							else {
								foreach (var resource in resources.Values) {
									if (resource == null) {
										loadFailed = true;
										break;
									}
								}
							}
							if (loadFailed) {	//読み込み失敗
								LoadingErrorOccured(HTTPRequest2.CreateClientErrorResponse<ResponseModel>(ErrorCode.ERR_ASSET_DOWNLOAD_CONNECTION_TIMEOUT,
								                                                                          Message.Client_error_msg.ERR_CONNECTION_TIMEOUT));
								return;
							}

							//map読み込み
							ResourceHolder maphome_res = null;
							// The map entry is taken out so that the dictionary passed to
							// UpdateCharacterResources holds only character resources.
							if (resources.ContainsKey(key_map_home)) {
								maphome_res = resources[key_map_home];
								resources.Remove(key_map_home); //map関係なければ不要なので削除
							}
							if (maphome_res != null) {
								// The lightmap texture is looked up inside the map bundle under
								// the name "map_home_LightmapFar-0".
								m_MenuModel.SetupMap(maphome_res.Resource as GameObject
								                     , maphome_res.GetAssetByName(key_map_home+"_LightmapFar-0") as Texture2D
								                     , maphome_ver); 
							}

							Singleton<GUIManager>.I.UpdateCharacterResources(resources);

							// ユーザーのホーム
							Singleton<LocalCacheManager>.I.UserHome.Clear();
							HTTPRequest2.I.RequestAPI<UserHomeModel>("/user/home", (UserHomeModel user_home) =>
							{
								// The loading tips and the connecting indicator are hidden before
								// the error check, so they disappear on failure as well as on
								// success.
								GUIManager.I.DispLoadingTips(false);
								GUIManager.I.DispConnecting(false);
								
								if (user_home.IsError()) {
									LoadingErrorOccured(user_home);
									return;
								}
								// Counted only here, after every step of the chain has succeeded.
								m_LoadSuccessCount ++;
								this.m_UserHome = user_home;
								m_CanMultiPlay = user_home.canMultiPlay;
								m_TipsURL = user_home.tipsURL;
								m_TipsTitle = user_home.tipsTitle;
								
								// ボーナス取得フェーズ以降に移行できるようにする
								m_TextLoginBonusTime.transform.parent.gameObject.SetActive(false);

								if (user_home.campaignInfo != null) {
									Singleton<LocalCacheManager>.I.CampaignInfo = user_home.campaignInfo;
								}
								
								#region ボタン

								// 対戦招待ボタン
								if (user_home.coopInvite == null)
								{
									m_ButtonBattleInvite.SetActive (false);		
								}
								else
								{
                                    // In portrait the invite button is placed at y -252, both in
                                    // the handler's stored portrait position and in its current
                                    // local position.
                                    if (OrientationManager.I.CurrentMode == OrientationManager.Orientation.PORTRAIT)
                                    {
										// ボタンを歯車ボタンの下に固定
										PositionOrientationHandler positionHandler = m_ButtonBattleInvite.GetComponent<PositionOrientationHandler>();
										Vector2 position = positionHandler.portraitPosition;
										position.y = -252f;
										positionHandler.portraitPosition = position;
										m_ButtonBattleInvite.transform.SetLocalY(-252f);
                                    }
									
									m_ButtonBattleInvite.SetActive(true);	
								}
								
								// バナーの大元にぶら下がっているマスタデータ
								if (user_home.btnBnrs != null && user_home.btnBnrs.Count > 0)
								{	
									// The banner loop runs after the invite placement. If the
									// matched banner sits under a button whose name contains
									// "Coop" while the invite is shown in portrait, the button
									// moves again to -200. With both an invite and a Coop banner
									// in portrait, it ends at -200.
									foreach (EventMsg bnr in m_BannerList )
									{
										ButtonBanner banner = user_home.btnBnrs.Find(b => b.key.ToLower().Equals(bnr.key.ToLower()));
										if (banner != null)
										{
											EventMessage em = bnr.locator.GetInstance<EventMessage>();
											em.SetData(banner);

											// バナーの場所をずらしていく
											EX2D_Button button = em.gameObject.GetComponentInParent<EX2D_Button>();
											if (button.gameObject.name.Contains("Coop") && m_ButtonBattleInvite.activeSelf && OrientationManager.I.CurrentMode == OrientationManager.Orientation.PORTRAIT)
											{
											    // ボタンを歯車ボタンの下に固定
											    PositionOrientationHandler positionHandler = m_ButtonBattleInvite.GetComponent<PositionOrientationHandler>();
											    Vector2 position = positionHandler.portraitPosition;
											    position.y = -200f;
											    positionHandler.portraitPosition = position;
											    m_ButtonBattleInvite.transform.SetLocalY(-200f);
											}
										}
										// A configured banner with no server entry of the same key
										// is hidden.
										bnr.locator.gameObject.SetActive(banner != null);
									}
								}
								else
								{
									// If the server sends no banners, every configured locator is
									// hidden.
									foreach (EventMsg bnr in m_BannerList)
									{
										bnr.locator.gameObject.SetActive(false);
									}
								}

								// The ticket is cached only when it has a non-empty
								// anotherActionIconImage; otherwise the previously cached ticket
								// stays in place.
								if (user_home.ticket != null && !string.IsNullOrEmpty(user_home.ticket.anotherActionIconImage)) {
									Singleton<LocalCacheManager>.I.Ticket = user_home.ticket;
								}

								#endregion

							});
						});
					});
				});					
			});
		});
	}

	protected override bool OnLoadDataFailed()
	{
		// Destroys the characters and closes the footer before returning to the title.
		this.ResetUIPlayers();
		GUIManager.CloseFooter();
		this.ReturnTitle();
		return true;
	}

	/// <summary>
	/// The order of steps matters here. The tutorial block below sets the button colliders that
	/// UnderButtonSetup reads, and the camera is moved to z -1.8 for home, which OnCompleteFadeOut
	/// puts back to -1.
	/// </summary>
	protected override void OnLoadedData()
	{
		var light = GetComponent<LightMapController>();
		if (light != null) {
			light.UpdateLightmap ();		
		}
		if (selectedIndex < 0) {
			// FindIndex returns -1 when no character is marked leader, so the index can stay
			// negative.
			selectedIndex = m_Characters.charas.FindIndex(c => c.leader);
		}

		// Old ring objects are destroyed before the new ones are added. The ring positions and the
		// selected index are applied only after CreateUIPlayers has filled the ring.
		ClearUIPlayers ();
		CreateUIPlayers();
		
		this.m_ScrollRing.SetRotatePosition();
		m_ScrollRing.SetSelectedIndex(selectedIndex);

		base.OnLoadedData();

		HideTitle();

		GUIManager.SetFooterKey( "Home");
		GUIManager.OpenFooter(this);
		DestroyBanner();

		//---------------------------
		// チュートリアル表示
		//---------------------------

		if( UITutorialManager.I != null && UITutorialManager.I.IsHideButton == true ) {

			// Questが決定するまではQUESTしか押せない
			bool col;
			// The tutorial page view is tracked only while the QUEST tutorial step is unfinished.
			if( Singleton<LoginManager>.I.CheckTutorial(TUTORIAL_FLAG.QUEST) == false ) {
				Native.TrackPageView(Native.PAGE_TUT, "H");
			}
			
			Color	eoff = Color.white;
			
			// チュートリアルスキップ時ボタン点灯
			
			col = true;
			// Buttons unlock one after another: Equip needs QUEST, Shop needs EQUIP, Gacha needs
			// QUEST2 and Coop needs GACHA, and a tutorial skip unlocks them all. A locked button
			// is grayed and its collider turned off. Example: QUEST done, EQUIP not done, no skip,
			// so Equip is white and enabled while Shop is gray and disabled.
			col = ! Singleton<LoginManager>.I.CheckTutorial(TUTORIAL_FLAG.QUEST) && ! Singleton<UITutorialManager>.I.m_IsSkip;
			eoff = col ? Color.gray : Color.white ; m_ButtonEquip.collider.enabled = ! col;
			SetButtonColor( m_ButtonEquip.GetComponentsInChildren<exSprite>(), eoff );
			
			col = ! Singleton<LoginManager>.I.CheckTutorial(TUTORIAL_FLAG.EQUIP) && ! Singleton<UITutorialManager>.I.m_IsSkip;
			eoff = col ? Color.gray : Color.white ; m_ButtonShop.collider.enabled = ! col;
			SetButtonColor( m_ButtonShop.GetComponentsInChildren<exSprite>(), eoff );
			
			col = ! Singleton<LoginManager>.I.CheckTutorial(TUTORIAL_FLAG.QUEST2) && ! Singleton<UITutorialManager>.I.m_IsSkip;
			eoff = col ? Color.gray : Color.white ; m_ButtonGacha.collider.enabled = ! col;
			SetButtonColor( m_ButtonGacha.GetComponentsInChildren<exSprite>(), eoff );
			
			col = ! Singleton<LoginManager>.I.CheckTutorial(TUTORIAL_FLAG.GACHA) && ! Singleton<UITutorialManager>.I.m_IsSkip;
			eoff = col ? Color.gray : Color.white ; m_ButtonCoop.collider.enabled = ! col;
			SetButtonColor( m_ButtonCoop.GetComponentsInChildren<exSprite>(), eoff );
			
		}
		
		// Must run after the tutorial block because it reads collider.enabled to decide which
		// buttons blink.
		UnderButtonSetup();
		
		GUIManager.I.GUIPerspectiveCamera.enabled = true;
		GUIManager.I.GUIPerspectiveCamera.gameObject.SetActive(true);
		GUIManager.I.GUIPerspectiveCamera.transform.localPosition = new Vector3 (0, 0 ,-1.8f);
		
		// アクセス時のみ毎に表示（一度でもwebviewを開いたらセッション以内の再表示を抑止）
		if (m_HomeNewsFlag == false) {
			// Input stays off until the news webview closes. Its close callback sets the static
			// flag, so later loads in the same session skip the news.
			ControllerEnabled = false;
			var m = GUIManager.GetMenu<Menu_WebView>(false);
			m.OnCloseCallback = () => { ControllerEnabled = true; m_HomeNewsFlag = true; };
			m.OpenAsNews();
		}
	}

	public override void OnOpened()
	{
		base.OnOpened();
		
		// チュートリアル解放なし
		var tmpM = Singleton<UITutorialManager>.I;
		if (tmpM != null) {

			// The tutorial state is checked only when no tutorial is running. It needs MyModel and
			// m_Characters, which LoadAPIData filled.
			if( tmpM.Current == null ) {
				//各チュートリアル表示判定
				tmpM.CheckUserState(this, this.MyModel ,m_Characters, null) ;
			}
			
			if( tmpM.Current != null ) {
				tmpM.OpenTutObjects(this);
			}
			
			
			if( tmpM.Current == null && ! tmpM.IsMatchMenu(this.GetType()) && tmpM.CacheTalk.IsTalking == false ) {
				// When the login bonus menu does not need to open, the banner, the disk warning
				// and the timer panel are handled here. Otherwise the bonus is requested and its
				// icon is built in InitLoginBonusIcon.
				if( GUIManager.GetMenu<Menu_LoginBonus>(false).CheckToOpen()==false ) {
					ResetBanner();

				//---------------------------
				//ローカル保存エラーが発生していた場合、ダイアログを表示する
				//---------------------------
					if (Singleton<ResourceManager>.I.DiskError) { 
						Dialog.Open("ScaleIn",
									GameString.GetString(Message.Common_msg.WARNING_CACHE),
						            EX2D_DialogType.OK, null, null);
						// The flag is cleared after the dialog opens, so each disk error is
						// reported once.
						Singleton<ResourceManager>.I.DiskError = false;
					}
					
					// 時間表示場所
					m_TextLoginBonusTime.transform.parent.gameObject.SetActive(true);
				}else {//ログインボーナス表示へ。リクエストする
					//ここにログインボーナス処理
					GUIManager.GetMenu<Menu_LoginBonus>(false).RequestLoginBonus((ENLoginBonusModel resultModel)=>{

						InitLoginBonusIcon(resultModel);

					});
					
				}//CheckToOpen
				
			}//tmpM.Current == null 
			
		}
		// The counts are pushed to the header only after /user/home has succeeded.
		if (m_UserHome != null) {
			m_MenuHeader.SetNotificationCount(m_UserHome.presentCount, m_UserHome.messageCount, m_UserHome.newsCount, m_UserHome.facebookRequestCount);
		}

		ShowTipsWebviewIfNeeded();
		
		Singleton<Sounds>.I.PlayBGM(BGMClips.BGM_Menu_DL);
	}


	/// <summary>
	/// Any error code other than NO leaves the timer panel and the flag as they were.
	/// </summary>
	private void InitLoginBonusIcon(ENLoginBonusModel resultModel)
	{
		if( resultModel.GetErrorCode() != ErrorCode.NO ) return;

		bool end_flag = false;

		if(end_flag){
			//終了は今まで通り表示、アイテム取得の処理をしない
			m_TextLoginBonusTime.transform.parent.gameObject.SetActive(true);
			m_TextLoginBonusTime.text = string.Empty;
		}else{
			//いままで通りに表示
			m_TextLoginBonusTime.transform.parent.gameObject.SetActive(true);
			DrawNormalDate(resultModel);
			// Expects the response to hold at least one entry in loginBonusList; the icon shows
			// the first one.
			SetItemIcon(resultModel.loginBonusList[0]);
		}


		getDailyRewardFlag = 0;
		// A non-empty distributed list sets the flag that makes OnUpdateSub switch to the login
		// bonus menu.
		if(resultModel.distributed.Count == 0){
			return;
		}else{
			getDailyRewardFlag = 1;
		}
	}

	/// <summary>
	/// The time left is nextReward minus sd, shown as hh:mm:ss. Example: sd 1000 and nextReward
	/// 4725 give 3725 seconds, shown as "01:02:05".
	/// </summary>
	private void DrawNormalDate(ENLoginBonusModel resultModel)
	{
		int t = resultModel.sd;
		m_NextBonusTime = resultModel.nextReward;

		this.m_RemainingSec = m_NextBonusTime - t;
		
		var time = new System.TimeSpan( 0, 0, m_RemainingSec);
		//詳細ボーナス画面の表示時間と歯車メニューの表示時間
		m_TextLoginBonusTime.text = time.Hours.ToString("00") + ":" + 
									time.Minutes.ToString("00") + ":" + 
									time.Seconds.ToString("00");
	}

	private void SetItemIcon(PresentModel model)
	{
		if(m_LoginBonusItem == null)
		{
			Destroy(m_LoginBonusItem);
		}

		//前の祝福メダルの削除
		ListItemDailyBonus[] objs = m_TextLoginBonusTime.transform.parent.GetComponentsInChildren<ListItemDailyBonus>();
		foreach (ListItemDailyBonus obj in objs)
		{
			Destroy(obj.gameObject);
		}

		//新しいアイコンの作成
		ListItemDailyBonus li = GUIManager.GetMenu<Menu_LoginBonus>(false).CreateItemPrefab();

		// The icon sits 80 units above the timer text, at 0.6 scale.
		li.transform.parent = m_TextLoginBonusTime.transform.parent;
		li.transform.localPosition = new Vector3(0,80,-1);
		li.transform.localScale = new Vector3(0.6f,0.6f,1);

		li.SetDailyBonusInfo(model);
		//名前と個数を非表示
		li.SetActiveText(false);
		
		m_LoginBonusItem = li.gameObject;
		
		// Colliders and buttons inside the icon are turned off, so the icon only displays and
		// takes no touches.
		BoxCollider[] boxcos = li.gameObject.GetComponentsInChildren<BoxCollider>();
		foreach(BoxCollider boxco in boxcos){
			boxco.enabled = false;
		}
		
		EX2D_Button[] button = li.gameObject.GetComponentsInChildren<EX2D_Button>();
		foreach(EX2D_Button but in button){
			but.enabled = false;
		}
	}

	/// <summary>
	/// Called from OnUpdateSub once a bonus has been handed out. OnCompleteFadeOut tears down this
	/// menu's extras after the fade.
	/// </summary>
	private void TransionLoginBonus()
	{
		Singleton<GUIBgManager>.I.Transition(this,GUIManager.GetMenu<Menu_LoginBonus>(false),OnCompleteFadeOut);
	}

	/// <summary>
	/// Passed to each transition away from this menu and to the header. It removes the bonus icon,
	/// closes the panels opened in LoadAPIData and puts back the camera depth that OnLoadedData
	/// changed.
	/// </summary>
	public void OnCompleteFadeOut()
	{
		if (m_LoginBonusItem != null) {
			Destroy (m_LoginBonusItem);
			m_LoginBonusItem = null;
		}
		if (m_MenuModel != null) {
			m_MenuModel.ClosePanel("None");
		}
		if (m_MenuHeader != null) {
			m_MenuHeader.ClosePanel("None");
		}
		GUIManager.I.GUIPerspectiveCamera.transform.localPosition = new Vector3 (0, 0 ,-1);
	}
	#endregion

	/// <summary>
	/// The banner is rebuilt for the new layout.
	/// </summary>
	public override void OnOrientationChanged(OrientationManager.Orientation orientation)
	{
		ResetBanner();
	}

	/// <summary>
	/// The locator collider is turned off first, so the banner cannot be tapped whenever one of the
	/// early exits applies: login bonus menu shown, webview shown, GACHA tutorial unfinished, no
	/// home data, no banner path or banner expired.
	/// </summary>
	public void ResetBanner()
	{
		if (Application.isPlaying == false) {
			return;
		}

		BannerLocator.collider.enabled = false;
		if (GUIManager.GetMenu<Menu_LoginBonus>(false).gameObject.activeInHierarchy) { // ログインボーナス有効時
			return;
		}
		if (GUIManager.GetMenu<Menu_WebView>(false).gameObject.activeInHierarchy) {
			return;
		}
		if (Singleton<LoginManager>.I.CheckTutorial(TUTORIAL_FLAG.GACHA) == false) {
			return;
		}
		DestroyBanner();

		if (m_UserHome == null) {
			return;
		}

		if (!string.IsNullOrEmpty(m_UserHome.bannerPath)) {

			// 表示時間超過
			if (m_UserHome.bannerExpire < Singleton<LocalCacheManager>.I.ServerDate.CurrentUnixTime()) {
				return;
			}

			HTTPRequest2.I.LoadImage(m_UserHome.bannerPath, (Texture2D texture, string image_path) =>
	        {
				// This callback destroys any banner again before building a new one, because
				// ResetBanner can be called several times (open, orientation change, resume). The
				// callback that finishes last decides which banner remains.
				DestroyBanner();

				m_BannerObject = (GameObject)Instantiate(BannerPrefab, BannerLocator.transform.position, Quaternion.identity);
				m_BannerObject.transform.parent = BannerLocator.transform;
				m_BannerObject.transform.ClearLocal();
				// The locator becomes tappable only once a banner object exists.
				BannerLocator.collider.enabled = true;

				if (texture != null) {
					texture.wrapMode = TextureWrapMode.Clamp;
					var cloth = m_BannerObject.GetComponentInChildren<ClothRenderer>();
					if (cloth != null) {
						cloth.material.mainTexture = texture;
					}
				}
			});
		}
	}

	// アプリケーションがバックグラウンドから復帰したら再読み込み
	void OnApplicationPause(bool pause) 
	{
		// Unity calls this with pause false when the app resumes; nothing happens until home data
		// has loaded.
		if (pause || m_UserHome == null) {
			return;
		}
		ResetBanner();
	}

	protected override void OnUpdateSub()
	{
		// Starts the fade once, when the banner's expiry time passes on the server clock.
		if (m_UserHome != null && m_BannerObject != null && !bannerFading) {
			if (m_UserHome.bannerExpire < Singleton<LocalCacheManager>.I.ServerDate.CurrentUnixTime()) 
			{
				StartCoroutine(BannerFadeOut());
			}
		}
        // The jump waits until ControllerEnabled is true and the news opened on entering is closed
        // (Home's input, given back on its opening, does not show it), so it does not interrupt the
        // news view or an open header panel.
        if (getDailyRewardFlag == 1 && ControllerEnabled && m_HomeNewsFlag)
        {
            getDailyRewardFlag = 0;
            TransionLoginBonus();
        }

        // The countdown runs only while the timer text is non-empty. At zero or below it shows the
        // ready message. Example: next bonus at 5000 and server time 4939 give 61 seconds, shown
        // as "00:01:01".
        if (m_TextLoginBonusTime.text != string.Empty)
        {
            m_RemainingSec = m_NextBonusTime - Singleton<LocalCacheManager>.I.ServerDate.CurrentUnixTime();
		    if (m_RemainingSec <= 0) {
                m_RemainingSec = 0;
                m_TextLoginBonusTime.text = GameString.GetString(Message.Common_msg.DAILYBONUS_GET);
		    }
		    else {
                var time = new System.TimeSpan(0, 0, m_RemainingSec);
                m_TextLoginBonusTime.text = time.Hours.ToString("00") + ":" + 
                                            time.Minutes.ToString("00") + ":" + 
                                            time.Seconds.ToString("00");
		    }
        }
	}

	/// <summary>
	/// Lowers the alpha from 1 to 0 over about one second of frame time. It then destroys the
	/// banner, fetches /user/home again and calls ResetBanner with the new expiry.
	/// </summary>
	IEnumerator BannerFadeOut()
	{
		bannerFading = true;
		float time = 1;
		Renderer[] renderers;
		if (m_BannerObject)
		{
			// The renderers are collected once, including inactive ones, so the loop below keeps
			// working on the same set.
			renderers = m_BannerObject.GetComponentsInChildren<Renderer>(true);
		}
		else
		{
			yield break;
		}
		RecursivelyColorSetter colorSetter = m_BannerObject.AddComponent<RecursivelyColorSetter>();
		Color color = Color.white;
		while (time > 0)
		{
			if (m_BannerObject)
			{
				foreach (var r in renderers)
				{
					colorSetter.SetColor(color);
					// Renderers whose material has no _Color property are skipped.
					// Renderer.material gives each remaining renderer its own material instance,
					// so the alpha change reaches only the banner.
					if (!r.sharedMaterial.HasProperty("_Color"))
						continue;
					color.a = time;
					r.material.color = color;
				}
			}
			yield return null;
			time -= Time.deltaTime;
		}

		DestroyBanner();
		
		Singleton<LocalCacheManager>.I.UserHome.Clear();
		HTTPRequest2.I.RequestAPI<UserHomeModel>("/user/home", (UserHomeModel user_home) =>
		 {
			if (user_home.IsError()) {
				return;
			}

			m_UserHome = user_home;
			m_CanMultiPlay = user_home.canMultiPlay;
			ResetBanner();
		});

		// Cleared as soon as the request is sent. OnUpdateSub does not restart a fade, because
		// m_BannerObject stays null until ResetBanner builds a new banner.
		bannerFading = false;
	}

	protected override void OnPreClose()
	{
		// Runs before this menu closes: it removes the bonus icon, destroys the character models
		// and closes the footer.
		Destroy (m_LoginBonusItem);
		m_LoginBonusItem = null;
		this.ResetUIPlayers();
		GUIManager.CloseFooter();
	}


	void ResetUIPlayers()
	{
		if (m_PlayerModel != null) {
			Destroy(m_PlayerModel.gameObject);
			m_PlayerModel = null;
		}

		foreach (UIPlayer uiPlayer in m_UICharacters)
		{
			if (uiPlayer != null) {
				Destroy (uiPlayer.gameObject);
			}
		}
		m_ScrollRing.Reset();
		m_UICharacters.Clear();
	}
	#region Input

	protected override bool OnTouchMoved(Vector3 inputPosition, Vector3 deltaPosition)
	{
		//チュートリアル中の場合
		if (Singleton<UITutorialManager>.I.IsMatchMenu(this.GetType()) == true) {
			return true;
		}
		// Horizontal moves of 2 units or less are ignored, so small jitter does not turn the ring.
		// While a tutorial runs on this menu, dragging is blocked entirely.
		if( Mathf.Abs(deltaPosition.x) > 2 ) {
			m_ScrollRing.Drag(deltaPosition.x);
		}
		return true;
	}

	protected override bool OnTouchEnded(Vector3 inputPosition)
	{
		// Ends the drag that OnTouchMoved started.
		m_ScrollRing.Release();
		return base.OnTouchEnded(inputPosition);
	}
	
	#endregion

	
	#region ButtonEvent
	
	public override void OnButtonPressed(EX2D_Button iButton)
	{
		if (UITutorialManager.I != null) {
			// During this menu's tutorial, only the button the tutorial expects gets through. A
			// press advances the tutorial, except GachaButton.
			if (Singleton<UITutorialManager>.I.IsMatchMenu(this.GetType()) == true) {
				if(! Singleton<UITutorialManager>.I.IsMatchButton(iButton.name)){
					return;
				}
				if(iButton.name != "GachaButton"){
					Singleton<UITutorialManager>.I.Next();
				}
			}
		}
		base.OnButtonPressed(iButton);
		
		int charaId = 0;
		// Buttons are told apart by GameObject name; any other name does nothing beyond the base
		// handler.
		switch (iButton.name)
		{
		case "QuestButton":
			PressQuestButton();
			break;

		case "GachaButton":			
			Singleton<GUIBgManager>.I.Transition(this, GUIManager.GetMenu<Menu_Gacha>(false),OnCompleteFadeOut, null, GUIBgManager.GachaScene);
			break;
		case "SoubiButton":
			charaId = 0;
			// The id of the character on the ring's selected slot is used, and 0 when the index is
			// beyond the character list.
			if(m_Characters.charas.Count > m_ScrollRing.m_SelectedIndex)
			{
				charaId = m_Characters.charas[m_ScrollRing.m_SelectedIndex].charaId;
			}
			GUIManager.GetMenu<Menu_Equipment>(false).SetInitialCharacterId(charaId);
			Singleton<GUIBgManager>.I.Transition(this, GUIManager.GetMenu<Menu_Equipment>(false), OnCompleteFadeOut);
			break;
		case "ShopButton":
			Singleton<GUIBgManager>.I.Transition(this, GUIManager.GetMenu<Menu_ShopCategory>(false),OnCompleteFadeOut, null, "bg_02", true);
			break;
		case "CoopButton":
			PressCoopButton();
			break;
		case "BannerPoleLocator":
			// Taps on the locator are ignored when no banner object exists.
			if(m_BannerObject == null) {
				break;
			}
			PressBanner();
			break;
		case "Close":
			OnEscape();
			break;
		case "BattleInviteButton":
			PressBattleInviteButton();
			break;
		case "ButtonLoginBonus":
			Singleton<GUIBgManager>.I.Transition(this, GUIManager.GetMenu<Menu_LoginBonus>(false),OnCompleteFadeOut);
			break;
		}
	}
	#endregion ButtonEvent

	public void OpenStaminaStation(){
		// Opens Menu_FacebookList with the "bg_party" background.
		Singleton<GUIBgManager>.I.Transition(this, GUIManager.GetMenu<Menu_FacebookList>(false), OnCompleteFadeOut, null, "bg_party", true);
	}

	void PressQuestButton(bool openSpecial = false)
	{
		// Clears the previous dungeon info before the quest menu opens. With openSpecial set (used
		// by EVENTQUEST banner links), the quest menu gets "OnPressSpecialQuestStart" through
		// SendMessage in the transition callback.
		Menu_Quest.ResetPreviousDungeonInfo();
		Menu_Quest menuQuest = GUIManager.GetMenu<Menu_Quest>(false);
		Singleton<GUIBgManager>.I.Transition(this, menuQuest, OnCompleteFadeOut, ()=>{
			if(openSpecial)	{
				menuQuest.SendMessage("OnPressSpecialQuestStart");
			}
		}, null);
	}

	// 協力プレイは解禁条件を見よ
	void PressCoopButton()
	{
		// When the server has disallowed multiplay, a dialog is shown instead of the lobby, and
		// the store page opens only if the dialog returns YES.
		if (m_CanMultiPlay == false) {
			
			Dialog.Open("None", GameString.GetString(Message.Common_msg.COOP_MIN_STABLE_VERSION_DIALOG_MSG), EX2D_DialogType.OK, (ret) =>
			{
				if (ret == EX2D_DialogButtonType.YES) {
					Native.LaunchMyselfMarket();
				}
			});
			return;
		}
		
		Singleton<GUIBgManager>.I.Transition (this
		                                      , GUIManager.GetMenu<Menu_LobbySelect>(false)
		                                      , OnCompleteFadeOut, null, "bg_02");
	}

	void PressBattleInviteButton()
	{
		// Invites that need tickets go through confirm, recover and count check. Invites that need
		// none go straight from the confirmation to the join.
		if(m_UserHome != null)
		{
			// 参戦チケットを消費するか
			if (m_UserHome.coopInvite != null)
			{
				// The dialog runs onSuccess only when YES is pressed.
				Action<Action> confirmAction = (onSuccess) => {
					Dialog.Open ("ScaleIn"
					            , GameString.GetString (Message.Common_msg.COOP_LINE_CONFIRM_DIALOG_BODY)
					            , EX2D_DialogType.YESNO
					            , btn => { if (btn == EX2D_DialogButtonType.YES && onSuccess != null) {
											onSuccess();
										}
									}
					            );
				};

                // Joins through the invite's lobby token. Its first callback does nothing and its
                // second hides the invite button.
                Action troughCheckAction = () => {
		            Singleton<LoginManager>.I.GetLobbyDataFromToken(m_UserHome.coopInvite.lobbyToken, 
						() => {}, () => m_ButtonBattleInvite.SetActive(false));
                };
                if (m_UserHome.coopInvite.isTicket && m_UserHome.coopInvite.requiredTicket > 0)
				{
                    confirmAction(() => {
						RequestRecover(my => {
							if(my != null) {
								// チケットが足りていれば参加
								if (my.ticketNum >= m_UserHome.coopInvite.requiredTicket) {					
									troughCheckAction();
								}
								// リカバーしても足りない
								else {
                                	//クライアントキャッシュをクリア
                                	Singleton<LocalCacheManager>.I.MyExt.Clear();
									// 足りていない分はスタミナ回復orガイストーン購入
									RequestMyExt(userMyExtModel => {
										m_MyExtModel = userMyExtModel.myExt;
										RequestConsumables (consumables =>  // アイテム情報の取得
										                    RecoverStaminaOrGuideToPurchase (userMyExtModel.myExt, consumables.consumables, false));
									}, false);
								}
							}
							else { // 回復アイテムがない
								Dialog.OKDialog(Message.Common_msg.LACK_TICKET, null);
							}
						});
					});
				}
				else {
                    confirmAction(troughCheckAction);
				}
			}
		}
	}
	
	/// <summary>
	/// Updates the cached user model and passes result.my on. On an error, onComplete is never
	/// called.
	/// </summary>
	void RequestRecover(Action<MyModel> onComplete)
	{
		HTTPRequest2.I.RequestAPI<TicketRecoverModel>("/ticket/recover", result =>
		{
			if (result.IsError())
			{
				LoadingErrorOccured(result);
				return;
			}
			Singleton<LocalCacheManager>.I.My.Update(new UserMyModel(result.my));
			if (onComplete != null) {
				onComplete(result.my);
			}
		});		
	}
	
	/// <summary>
	/// PressBattleInviteButton is passed as one of the callbacks, so the whole invite flow can
	/// start again, confirmation dialog included.
	/// </summary>
	void RecoverStaminaOrGuideToPurchase(MyExtModel myExtModel, List<ConsumableModel> consumables, bool isStamina)
	{
		RecoverStaminaOrGuideToPurchaseGoldIfNeeded (myExtModel, consumables
		                                            , () => ShowShop()
		                                            , PressBattleInviteButton
		                                            , () => {}
		                                            , isStamina: isStamina);
	}

	void PressBanner()
	{
		if (m_UserHome == null) {
			return;
		}
		// A positive news id opens that news article. The close callback is replaced by an empty
		// one, so closing it neither sets m_HomeNewsFlag nor changes ControllerEnabled.
		if (m_UserHome.bannerNewsId > 0) {
			var menu_wv = GUIManager.GetMenu<Menu_WebView>(false);
			menu_wv.OnCloseCallback = () => {};
			GUIManager.GetMenu<Menu_WebView>(false).OpenAsNews(m_UserHome.bannerNewsId);

		} else {
			GoToBannerLink();
		}
	}

	void GoToBannerLink()
	{
		// Link types not listed here do nothing.
		switch (m_UserHome.bannerLinkType) 
		{
			case HomeBannerLinkType.GACHA:
				Singleton<GUIBgManager>.I.Transition (this
				                                      , GUIManager.GetMenu<Menu_Gacha>(false)
				                                      ,OnCompleteFadeOut, null, GUIBgManager.GachaScene);
				break;
			case HomeBannerLinkType.SHOP:
				var menu_shop = GUIManager.GetMenu<Menu_Shop>(false);
				// For the shop, its background and the footer are turned off. Escape takes the
				// player back to this menu, and the footer is reopened for the shop after the
				// fade.
				menu_shop.EnableBackground(false);
				GUIManager.CloseFooter();

				menu_shop.EscapeEvent = () => {
					Singleton<GUIBgManager>.I.Transition(menu_shop, this, () => {}, null, "bg_02", true);
				};
				Singleton<GUIBgManager>.I.Transition(this, menu_shop, () =>
				{
					OnCompleteFadeOut();
					GUIManager.OpenFooter(menu_shop, LayerMaskDef.GUIOverClip, () => menu_shop.OnEscape());
				}, null, "bg_02", true);
				break;
			case HomeBannerLinkType.MULTIQUEST:
				PressCoopButton();
				break;
			case HomeBannerLinkType.EVENTQUEST:
				PressQuestButton(true);
				break;
		}
	}
	void SetActiveBanner(bool enabled)
	{
		// Does nothing while no banner exists.
		if (m_BannerObject != null) {
			m_BannerObject.SetActive(enabled);
		}
	}

	void OnGoogleGameServiceDialogClosed()
	{
		SetActiveBanner(true);
	}
	public override void OnEscape()
	{
        // Quits the app; the "Close" button ends up here too.
        Native.applicationQuit();
	}
	
	/// <summary>
	/// Builds one instance per character in list order, so a ring index matches a charas index,
	/// which SoubiButton depends on. An instance without UIPlayer still joins the ring but not
	/// m_UICharacters.
	/// </summary>
	void CreateUIPlayers()
	{
		GameObject prefab = Resources.Load(CharacterGenerator.UIPlayerPrefabPath) as GameObject;

		foreach (CharaModel chara in m_Characters.charas)
		{
			var t = Instantiate(prefab) as GameObject;
			if (t != null) {
				var uiPlayer = t.GetComponent<UIPlayer>();
				if (uiPlayer != null) {
					// The second callback shows a connection timeout dialog.
					uiPlayer.Init(chara, LayerMaskDef.GUI, () => {}, () => {
                        Dialog.ErrorDialog(Message.Client_error_msg.ERR_CONNECTION_TIMEOUT);
                    });
					uiPlayer.CacheTrans.localScale = Vector3.one;
					m_UICharacters.Add(uiPlayer);
                }
                m_ScrollRing.Add(t.transform);
            }
        }
        prefab = null;
	}
	
	/// <summary>
	/// Destroys every transform on the ring and empties its list. An empty ring returns early
	/// without a Reset.
	/// </summary>
	void ClearUIPlayers()
	{
		List<Transform> transforms = m_ScrollRing.Transforms;
		if (transforms.Count == 0) {
            return;
		}
		transforms.ForEach(t => {
			if (t != null) { Destroy(t.gameObject); }
		});
		transforms.Clear();
		m_ScrollRing.Reset();
	}
	/// <summary>
	/// The blink shader's _Phase falls from 1.5 down to 0.3 across Quest, Coop, Equip, Shop and
	/// Gacha. Quest always blinks; the others blink only when the tutorial block left their
	/// colliders on.
	/// </summary>
	private void UnderButtonSetup()
	{
		Material mtl_Quest = m_ButtonQuest.GetComponent<exSprite>().renderer.material;
			Material mtl_Coop  = m_ButtonCoop.GetComponent<exSprite>().renderer.material;
			Material mtl_Equip = m_ButtonEquip.GetComponent<exSprite>().renderer.material;
			Material mtl_Shop  = m_ButtonShop.GetComponent<exSprite>().renderer.material;
			Material mtl_Gacha = m_ButtonGacha.GetComponent<exSprite>().renderer.material;
		
		string shader_name = "Custom/HomeBlinkShader";
		string property    = "_Phase";
		
		mtl_Quest.shader = Shader.Find(shader_name);
		mtl_Quest.SetFloat ( property , 1.5f );
		if(m_ButtonCoop.collider.enabled){
			mtl_Coop.shader = Shader.Find(shader_name);
			mtl_Coop.SetFloat ( property , 1.2f );
		}
		if(m_ButtonEquip.collider.enabled){
			mtl_Equip.shader = Shader.Find(shader_name);
			mtl_Equip.SetFloat( property , 0.9f );
		}
		if(m_ButtonShop.collider.enabled){
			mtl_Shop.shader = Shader.Find(shader_name);
			mtl_Shop.SetFloat ( property , 0.6f );
		}
		if(m_ButtonGacha.collider.enabled){
			mtl_Gacha.shader = Shader.Find(shader_name);
			mtl_Gacha.SetFloat( property , 0.3f );
		}
		StartCoroutine(PlayFloatTween(0.15f));
	}
	/// <summary>
	/// Waits one frame, then stops any running tween on each banner sprite before starting a new
	/// one, so repeated calls do not stack tweens. Each sprite bobs between its position and local
	/// y 8 in a 0.6 second ping-pong.
	/// </summary>
	private IEnumerator PlayFloatTween(float delay = 0.25f){
		yield return null;
		
		foreach (var bnr in m_BannerList) {
			var target = bnr.locator.GetInstance<EventMessage>().SpriteObj.gameObject;
			iTween.Stop(target);
			iTween.MoveTo(target, iTween.Hash("y", 8f
			                                  , "time", 0.6f
			                                  , "easetype", iTween.EaseType.easeOutCubic
			                                  , "looptype", iTween.LoopType.pingPong
			                                  , "islocal", true));
		}
	}
	private void SetButtonColor( exSprite[] sprites , Color color )
	{
		// Null or empty arrays are skipped. Commit is called after each color change.
		if( sprites != null && sprites.Length > 0 ) {
			foreach( exSprite sprite in sprites ) {
				sprite.color = color ;
				sprite.Commit();
			}
		}
	}
	private void DestroyBanner()
	{
		if (m_BannerObject != null) {
			Destroy (m_BannerObject);
			m_BannerObject = null;
		}
	}

	/// <summary>
	/// OnOpened's tutorial check reads MyModel, which /user/my fills.
	/// </summary>
	protected MyModel MyModel { get { return m_MyModel; } set{ m_MyModel = value; } }
	protected MyExtModel MyExtModel { get { return m_MyExtModel; } set{ m_MyExtModel = value; } }
}
