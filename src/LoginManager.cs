/*
 * Runs the login request and spreads its result over the local cache, user settings, sound, asset
 * caches and a repeating last-login request. It also drives the related server flows: posting
 * quest results, downloading asset bundles, and joining a cooperative lobby from a token left in
 * PlayerPrefs. Most of the work happens inside response callbacks of Singleton<HTTPRequest2>, and
 * each flow ends by calling the caller's completion action, often only after a dialog is closed.
 * USER_ID stays 0 until a successful login; Logined checks it, and every token from GenerateToken
 * starts with it. The lobby flow is entered through CheckLobbyToken, which runs each time the
 * application regains focus.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

/// <summary>
/// ログイン画面。
/// <para>基本的に外部との通信を行う場合、時間のかかる通信と考える必要がある。</para>
/// </summary>
public class LoginManager : Singleton<LoginManager>
{
	#region CONSTANT
	/// <summary>
	/// This PlayerPrefs key is read by GetPartnerLobbyToken and deleted by ClearPartnerLobbyToken;
	/// a non-empty value stored there starts the lobby join flow.
	/// </summary>
	public const string PLAYER_PREFS_KEY_FOR_LOBBY_TOKEN = "lt";
	#endregion

	// serialized
	#region Member

	/// <summary>
	/// Lobbyシーンに遷移中か
	/// </summary>
	bool		m_IsLoadingLobbyScnene;
	/// <summary>
	/// Lobbyシーンへ遷移時に利用するToken
	/// </summary>
	string	m_LobbyToken;

	[SerializeField]
	int				m_USER_ID;

	[SerializeField]
	LoginBonusModel	m_BonusData;

	public GameObject	CharacterGeneratorPrefab;

	/// <summary>
	/// Shooterシーンのデータ入れ場所(未調査)
	/// </summary>
	public BattleModel m_BattleData;

	/// <summary>
	/// リザルト情報
	/// </summary>
	public QuestResultModel m_ResultData;
	
	public Dictionary<string, AssetBundle>	assetBundles;

	public ParameterIndex ParameterIndex;

	/// <summary>
	/// True from the start of Login until its response arrives; the public setter lets other code
	/// change it as well.
	/// </summary>
	bool	m_IsLogining;
	bool	m_IsAdvancedUser;

	Menu_LobbySelect	m_MenuLobbySelect;

	#endregion

	// non serialized
	#region Member
	/// <summary>
	/// Cache token for internal connections.
	/// </summary>
	Dictionary<string, string>	tokenCache		= new Dictionary<string, string>();
	/// <summary>
	/// ロビー検索用のリクエストトークン。Tokenは一度取得するまで固定にします
	/// </summary>
	string	m_RequestTokenForLobbyFind	= string.Empty;

	/// <summary>共通AssetBundleのバージョン</summary>
	private int se_Assetbundle_Version;

	/// <summary>
	/// Replaced by the list in the login response; CheckAndDownloadAssetBundle reads it to decide
	/// what to fetch.
	/// </summary>
	List<AssetBundleModel>	m_DownloadAssetBundleList	= new List<AssetBundleModel>();
	/// <summary>The last-login loop of the latest login.</summary>
	Coroutine	m_UpdateLastLogin;
	#endregion

	#region UnityMethods

	#region implemented abstract members of Singleton
	/// <summary>
	/// Sets the network host and caps the target frame rate at 30.
	/// </summary>
	protected override void Initialize ()
	{		
		NetworkNative.setHost ();
		Application.targetFrameRate = 30;
	}
	#endregion

	/// <summary>
	/// initialize
	/// </summary>
	public void Start() {
		DontDestroyOnLoad (gameObject);
	}
	#endregion

	#region Login / Completeとして扱う

	/// <summary>
	/// ログイン済みか
	/// </summary>
	public bool Logined { get { return USER_ID != 0; } }
	
	/// <summary>
	/// login.
	/// </summary>
	public void Login(System.Action<ErrorCode> complete = null) {
		// Cleared again at the start of the response callback, before the error code is examined.
		m_IsLogining = true;

		Singleton<GUIManager>.I.DispConnecting(true);

        Singleton<HTTPRequest2>.I.RequestAPI<LoginModel>(
			"/user/login",
            new APISuccess<LoginModel>((result) => {

				se_Assetbundle_Version = result.sabv;
                // ロード画面
                Singleton<GUIManager>.I.DispConnecting(false);
                
				m_IsLogining = false;
				ErrorCode	errorCode = result.GetErrorCode();
				// Each branch reports the error code to complete. Maintenance, forced update, ban
				// and generic errors report it only after their dialog or panel is closed.
				switch (errorCode) {
				case ErrorCode.ERR_MAINTENANCE: {
				       
					    string[] errorTexts = GameString.GetString(Message.error_msg.ERR_MAINTENANCE);
						Dialog.Open(
							"None",
							errorTexts[0],
							EX2D_DialogType.OK,
							(ret) =>
							{
								if (complete != null) {
									complete(errorCode);
								}
							},
							errorTexts[1]);
					} break;

				case ErrorCode.ERR_UPDATE_FORCE: {
					
						
						string[] errorTexts = GameString.GetString(Message.error_msg.ERR_UPDATE_FORCE);
						Dialog.Open(
							"None",
							errorTexts[0],
							EX2D_DialogType.OK,
							(ret) =>
						    {
								// 強制アップデートのダイアログは OK 表示でストアへ遷移します
								if (ret == EX2D_DialogButtonType.YES || ret == EX2D_DialogButtonType.OK)
								{
									Native.LaunchMyselfMarket();
								}

								if (complete != null) {
									complete(errorCode);
								}
							},
							errorTexts[1]);
					} break;

					case ErrorCode.NON_ERROR: {

					// アセットキャッシュ削除Directory
					if(result.AssetBundleForceClearDirectoryPaths != null
					    && Enumerable.Any(result.AssetBundleForceClearDirectoryPaths.ToArray()))
					{
					    foreach (var deleteDirectoryPath in result.AssetBundleForceClearDirectoryPaths)
					    {
					        Cache.DeleteCacheDirectory(deleteDirectoryPath);
					    }
					}

					// アセットキャッシュ削除File
					if(result.AssetBundleForceClearFilePaths != null
					   && Enumerable.Any(result.AssetBundleForceClearFilePaths.ToArray()))
					{
					    foreach (var deleteFilePath in result.AssetBundleForceClearFilePaths)
					    {
					        Cache.DeleteCacheFile(deleteFilePath);
					    }
					}

					// 強制的に削除
					if(result.AssetBundleForceClearAll) {
					        Cache.DeleteCache();
					}

					// From here on Logined is true, and GenerateToken prefixes its tokens with
					// this id.
					m_USER_ID											= result.my.id;

						// AssetBundleのダウンロードを行うモデルを取得
						DownloadAssetBundleList = result.downloadAssetList;
						
						// LocalCacheを行う
						LocalCacheManager	cache							= Singleton<LocalCacheManager>.I;
						// Each cache section is replaced with a model built from the matching part
						// of the response.
						cache.My.Update(new UserMyModel(result.my));
						cache.MyExt.Update(new UserMyExtModel(result.myext));
						cache.UserChara.Update(new CharaModels(result.charas));
						cache.Equipments.Update(new EquipmentsModel(result.equipments, result.synergyRate, result.compoRates, result.synergyCombinations, result.equipmentGenderChangeItem));
						cache.EquipmentGenderChangeItem		= result.equipmentGenderChangeItem;
						cache.Items.Update(new ItemModels(result.items));
						cache.Consumables.Update(new ConsumableModels(result.consumables));
						cache.Tips.Update(new TipsListModel(result.tips));
						cache.Language						= result.my.GetLanguage();
						cache.Locale						= result.my.GetLocale();
						cache.TutorialFlag					= result.tutorialFlag;
						cache.CampaignInfo					= result.campaignInfo;
				        cache.FaceId						= result.faceId;
				        Singleton<UserSettings>.I.AdviceCharacterFaceID = result.faceId;
						SettingModel	settingModel		= result.setting;
						cache.UserSettings.Update(new UserSettingModel(settingModel));
						// Setting strings are compared exactly with "on"; any other value,
						// including a different casing, turns the option off.
						Singleton<UserSettings>.I.BGMEnabled = settingModel.bgm.Equals("on");
						Singleton<UserSettings>.I.SEEnabled	= settingModel.sound.Equals("on");
						Singleton<Sounds>.I.BGMEnabled		= settingModel.bgm.Equals("on");
						Singleton<Sounds>.I.SEEnabled		= settingModel.sound.Equals("on");
						Singleton<OrientationManager>.I.EnableScreenAutoRotation( settingModel );
						Singleton<UserSettings>.I.IsHighQualityEffect = settingModel.highquality.Equals("on");

				        var menu = GUIManager.GetMenu<Menu_ConfigPasswordDialog>();
				        // Only the exact value "off" opens the password dialog in TO_ON mode; any
				        // other safety value, e.g. "on", gives TO_OFF.
				        menu.BootMode = (!settingModel.safety.Equals("off"))
				            ? Menu_ConfigPasswordDialog.BOOT_MODE.TO_OFF
				                : Menu_ConfigPasswordDialog.BOOT_MODE.TO_ON;

				        Singleton<GUIManager>.I.m_LoadingTipsWindow.SetMessageLists(result.LoadTipMessageList);

					//	ticket
				        if(result.ticket != null && !string.IsNullOrEmpty(result.ticket.anotherActionIconImage)) {
				        	cache.Ticket = result.ticket;
				        	// ticket 画像は事前に取っておかないと切り替え時に白くなる
				            Singleton<HTTPRequest2>.I.LoadImage(cache.Ticket.anotherActionIconImage, cache.Ticket.anotherActionIconVersion,
				                (tex,path) => { if(tex!=null) { UnityEngine.Object.Destroy(tex); } },
				                null, 0.0f, false);
				        }
				        
				        NetworkNative.createRegistrationId();
				        
						// With a recommended update, complete waits for the YES/NO dialog.
						// Otherwise it runs before the blade attack rate, the achievements and the
						// last-login loop below are set up, so code in complete cannot rely on
						// them yet.
						if (result.recommendUpdate) {
							Dialog.Open(
								"None",
								GameString.GetString(Message.Common_msg.RECOMMEND_UPDATE),
								EX2D_DialogType.YESNO,
								(ret) =>
								{
									if (ret == EX2D_DialogButtonType.YES)
									{
										Native.LaunchMyselfMarket();
									}
									
									if (complete != null) {
										complete(errorCode);
									}
								});
						} else if (complete != null) {
					        complete(errorCode);
						}
				       
				        // 役者効果を設定
				        BladeAttackState.BladeAttackRate = result.bladeAttackRate;
				        
				        // 過去の実績を解除
				        NetworkNative.unlockAchievements(result.achievements);
						// The last-login loop runs on GUIManager; a later login replaces it.
						if (m_UpdateLastLogin != null) {
							Singleton<GUIManager>.I.StopCoroutine(m_UpdateLastLogin);
						}
						m_UpdateLastLogin = Singleton<GUIManager>.I.StartCoroutine(UpdateLastLogin(result.my.updatingLastPlayInterval));
					}
					break;

				case ErrorCode.ERR_REGISTER_BANNED_USER: {

						GUIManager.GetMenu<Menu_BAN>().OpenPanel();
						// BANを閉じたらこっち
						GUIManager.GetMenu<Menu_BAN>().m_OnClose += ()=>{
						    if(complete!=null) {
						        complete(errorCode);
						    }						   
						};
					} break;
				default:
					// Any other error code goes to the generic error dialog, and complete runs
					// when that dialog is dismissed.
					Dialog.ErrorDialog(result, (error) => {
						if (complete != null) {
							complete(errorCode);
						}
					});
					break;
				}
			}),
			null, false);
				
	}
	#endregion

	#region Utility

	/// <summary>
	/// ゲームプレイ用のトークン発行
	/// </summary>
	public string GenerateToken() {
		Guid	guid = System.Guid.NewGuid();
		// Example: user 123 gives "123" followed by the GUID's 32 hex digits without dashes;
		// before login the prefix is "0".
		return m_USER_ID.ToString() + guid.ToString().Replace("-", string.Empty);
	}

	/// <summary>
	/// トークンのキャッシュを作る
	/// </summary>
	public string GenerateCachedToken(string key) {
		string	token;
		// The first call for a key creates a token; later calls return that same token until
		// ClearCachedToken removes it.
		if (!tokenCache.TryGetValue(key, out token)) {
			token = GenerateToken();
			tokenCache[key] = token;
		}
		return token;
	}

	/// <summary>
	/// トークンキャッシュをクリア
	/// </summary>
	public void ClearCachedToken(string key) {
		tokenCache.Remove(key);
	}

	#endregion

	#region MemberMethod

	public void ResultRequest(string questResult){
		Singleton<HTTPRequest2>.I.RequestAPI<QuestResultModel>(
					HTTP.CreateURL (false, "/quest/result"),
			HTTP.MakePostParams2(new string[]{
				"result",			questResult, 
				"token",			Singleton<DataTransferManager>.I.BattleToken
			}),
			(result) => {
		         // If the server sends an error, only a dialog is shown.
		         if(result.error != null && result.error.Count > 0){
		            Debug.Log("RESULTERROR : " + result.error);
		            
		            Dialog.Open("None", result.error[0], EX2D_DialogType.OK, null);
		            
		        } else {  
			       	// Only "clear" and "fail" change state beyond the tutorial flag. "clear"
			       	// stores the result and consumes the battle token; "fail" stores the result
			       	// and calls Login again, which reloads the user data into the cache.
			       	if (questResult == "clear") {
				        m_ResultData = result;
				        Singleton<DataTransferManager>.I.BattleToken = null;            

				        Singleton<GUIBgManager>.I.Background.color = Color.black;
				        Singleton<GUIBgManager>.I.Background.Commit();
				        GUIManager.GetMenu<Menu_Face>().OpenPanel("DownIn");
				        
				        NetworkNative.unlockAchievements(result.achievements);
			        } else if (questResult == "fail") {
			       		m_ResultData = result;
				        Singleton<LoginManager>.I.Login(null);		    
			        }
		       // Runs for every non-error response, whatever the questResult value.
		       Singleton<LocalCacheManager>.I.TutorialFlag = result.tutorialFlag;
				}
			}, null, false);
	}

	public bool IsRegistered()
	{
		// This returns true when a session cookie is stored.
		if (!string.IsNullOrEmpty(Singleton<CookieManager>.I.Cookie))
		{
			return true;
		}
		return false;
	}

	private System.Collections.IEnumerator UpdateLastLogin(int interval)
	{
		// Never ends on its own: it sends /user/lastlogin every interval seconds and ignores the
		// response, until a later Login stops it.
		while (true)
		{
			yield return new WaitForSeconds(interval);
			Singleton<HTTPRequest2>.I.RequestAPI<UserLastloginModel>("/user/lastlogin",
				(UserLastloginModel model) => { },
				null, false);
		}
	}
	#endregion
	#region TutorialFlagControl

	/// <summary>
	/// チュートリアルフラグをチェック
	/// </summary>
	public bool CheckTutorial(uint	flag)
	{
		// True only when every bit of flag is set. For example, flag 0b101 with cached flags 0b111
		// gives true, and with 0b011 gives false; a flag of 0 is always true.
		return (Singleton<LocalCacheManager>.I.TutorialFlag & flag) == flag;
	}

	/// <summary>
	/// 読込済みチュートリアルフラグをチェック
	/// </summary>
	public bool CheckTutorial(TUTORIAL_FLAG flag)
	{
		return CheckTutorial((uint)flag);
	}
	
	/// <summary>
	/// 読込済みチュートリアルフラグをON
	/// </summary>
	public void SetTutorialOn(TUTORIAL_FLAG flag)
	{
		if (CheckTutorial(flag))
		{
			return;
		}
		// The OR adds the flag's bits and keeps every other tutorial bit as it was.
		Singleton<LocalCacheManager>.I.TutorialFlag |= (int)flag;
	}
	
	/// <summary>
	/// 読込済みチュートリアルフラグをOFF
	/// </summary>
	public void SetTutorialOff(TUTORIAL_FLAG flag)
	{
		// AND with the complement clears only the flag's bits.
		Singleton<LocalCacheManager>.I.TutorialFlag &= ~(int)flag;
	}
	#endregion

	#region AssetBundleDownlaod

	/// <summary>
	/// AssetBundleのDL対象のモデルリストを取得
	/// </summary>
	public List<AssetBundleModel> DownloadAssetBundleList
	{
		get { return m_DownloadAssetBundleList; }
		set { m_DownloadAssetBundleList = value; }
	}

	/// <summary>
	/// AssetBundleのDL対象かチェック
	/// </summary>
	/// <param name="complete">Complete.</param>
	/// <param name="showProgressDialog">Dialog表示するか</param>
	public void CheckAndDownloadAssetBundle(Action complete , bool showProgressDialog = true)
	{
		// 見積もりがデータ０の場合
		if (DownloadAssetBundleList == null || DownloadAssetBundleList.Count <= 0) {
		    // Each early exit calls complete synchronously, before any download is considered.
		    if(complete != null)
		    {
		        complete();
		    }
		    return;
		}

		// ローディング画面確認
		if(!Cache.CheckNeedShowContentsDownload()) {
		    if(complete != null)
		    {
		        complete();
		    }
		    return;
		}

		Cache.OnContentsDownloadShown();

		var load_commands = new List<LoadCommand>(); 
		foreach (var assetbundle in DownloadAssetBundleList)
		{
			// ファイルにもメモリにもキャッシュが無いものだけダウンロード対象にする
			if (!Singleton<ResourceManager>.I.CheckFileExists(assetbundle.name, assetbundle.version)
				&& !Singleton<ResourceManager>.I.CheckMemoryCacheExists(assetbundle.name))
			{
				load_commands.Add(new LoadCommand(assetbundle.name, assetbundle.version, false));
			}
		}		

		// ダウンロードがいらない場合は落ちているのでそのまま進める
		if (load_commands.Count == 0)
		{		    
		    if(complete != null)
		    {
		        complete();
		    }
		}
		else
		{
		    if (showProgressDialog)
		    {
		        Progress menuProgress = GUIManager.GetMenu<Progress>();
		        // The download starts only once the Progress panel has opened. OnOpenedExt is
		        // assigned rather than added to, so any earlier handler is dropped.
		        menuProgress.OnOpenedExt = ()=>
            {
                    //遷移中の TAP ON EFFECT に誤作動しないようスリープモード OFF
                    Screen.sleepTimeout = SleepTimeout.NeverSleep;
		            Progress.SetTargetTotalCount(load_commands.Count);
			        
    				// resourceManager
    				Singleton<ResourceManager>.I.Load(load_commands, (resources) => {
    				    // When loading finishes, the panel closes and complete runs before the
    				    // download dialog is enabled and the UI music is prepared; the screen
    				    // sleep setting is restored last.
    				    Progress.sInstance.ClosePanel();
    				    if(complete != null)
			            {
			                complete();
			            }
    		            Singleton<GUIManager>.I.EnableDownloadDialog(true);
    		            Singleton<Sounds>.I.PrepareUIBGM();
                        //スリープモード ON
                        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    				},
    				(index) => {
			            Progress.SetComplated(index);
    				},
    				(progress_val) => {
			            Progress.SetProgress(progress_val);
    				});
            };
            menuProgress.OpenPanel("None", false);
        }
		    else
		    {
				// Without the dialog the bundles load with no progress display, and complete runs
				// when Load reports completion.
				Singleton<ResourceManager>.I.Load(load_commands, (resources) => {
				    if(complete != null)
		            {
		                complete();
		            }
				});			        
		    }	    
		}		
	}

	#endregion

	#region Lobbyモード遷移処理
	/// <summary>
	/// Lobbyシーンに遷移中か
	/// </summary>
	public bool IsLoadingLobbyScene {
		get { return m_IsLoadingLobbyScnene; }
		private set { m_IsLoadingLobbyScnene = value;}
	}

	/// <summary>
	/// Lobbyシーンへ遷移時に利用するToken
	/// </summary>
	public string LobbyToken {
		get { return m_LobbyToken; }
		private set { m_LobbyToken = value; }
	}

	void OnApplicationFocus(bool focusStatus)
	{
	    Debug.Log("suv\tOnApplicationFocus");
		// Losing focus is ignored; each time focus returns, any pending partner lobby token is
		// checked.
		if (!focusStatus)
		{
			return;
		}
		CheckLobbyToken();
	}
		
	public void CheckLobbyToken() { 
		string partnerLobbyToken	= GetPartnerLobbyToken();
		if (string.IsNullOrEmpty(partnerLobbyToken))
		{
			return;
		}
		
		// The token is removed before any other check, so it is handled only once; in Battle or
		// with a saved battle it is dropped, not kept for later.
		ClearPartnerLobbyToken();


		if (Application.loadedLevelName == "Battle") {
			if (Singleton<DataTransferManager>.I.BattleType == DataTransferManager.BATTLE_TYPE.NORMAL) {
				ShowDialog(
					null,
					GameString.GetString(Message.Common_msg.COOP_LINE_CAN_NOT_MOVE_LOBBY_IN_BATTLE) 
				);
			} else {
				ShowDialog(
					null,
					GameString.GetString(Message.Common_msg.COOP_LINE_CAN_NOT_MOVE_LOBBY_IN_MULTI_BATTLE) 
				);
			}
			return;
		}

		// backup
		CheckBattleExistSaveModel	saveData	= SerializeHelper.Deserialize<CheckBattleExistSaveModel>( SerializeHelper.CHECK_BATTLE_EXIST_SAVE_DATA );
		// A stored battle-exist record makes the method stop without a message, after the token
		// was already removed.
		if (saveData != null) {
			return;
		}

		LobbyToken					= partnerLobbyToken;

		// The home cache is cleared before the confirmation appears, whether or not the user
		// accepts later.
		Singleton<LocalCacheManager>.I.UserHome.Clear();

		// リロード
		StartCoroutine("ShowConfirmLoadBattleScene");
	}

	System.Collections.IEnumerator ShowConfirmLoadBattleScene() {

		// The one-second delay comes before IsLoadingLobbyScene is set, so the flag stays false
		// during that second.
		yield return new WaitForSeconds(1);

		IsLoadingLobbyScene	= true;

		// With both actions given, the dialog is YES/NO. Both paths end with IsLoadingLobbyScene
		// false, but YES only after the find request answers.
		ShowDialog(
			null,
			GameString.GetString(Message.Common_msg.COOP_LINE_CONFIRM_DIALOG_BODY),
			()=> {

				GetLobbyDataFromToken(
					LobbyToken,
					()=>{
						IsLoadingLobbyScene = false;
					} );

			},
			()=> {
				IsLoadingLobbyScene = false;
			}
		);
	}

	/// <summary>
	/// ロビー検索用のリクエストトークン。Tokenは一度取得するまで固定にします
	/// </summary>
	string RequestTokenForLobbyFind() {

		// The same token is sent with every find request until a response arrives and clears it,
		// so a repeated request made before any response carries the same token.
		if (string.IsNullOrEmpty(m_RequestTokenForLobbyFind)) {
			m_RequestTokenForLobbyFind	= Singleton<LoginManager>.I.GenerateToken();
		}
		return m_RequestTokenForLobbyFind;
	}

	/// <summary>
	/// ロビー検索用のリクエストトークン。Tokenは一度取得するまで固定にします
	/// </summary>
	void ClearRequestTokenForLobbyFind() {
		
		m_RequestTokenForLobbyFind	= string.Empty;
	}

	/// <summary>
	/// Lobbyシーン用のTokenからデータを取得する
	/// </summary>
	public void GetLobbyDataFromToken(string lobbyToken, System.Action complete ,System.Action failed = null) {

		Singleton<HTTPRequest2>.I.RequestAPI<CoopFindModel>(
			"/coop/find/",
				HTTP.MakePostParams2(new string[]{
					"lobbyToken",	lobbyToken, 
					"token",		RequestTokenForLobbyFind(), 
					"tid",			Native.GetUUID(),
			}),
			(result) => {
				// Every response clears the request token and runs complete before the result is
				// examined; failed runs only in the server error branch below.
				ClearRequestTokenForLobbyFind();

				if (complete != null) {
					complete();
				}
				

			// canMultiPlay is checked before the error code, so a false value shows only the
			// update dialog, whatever the error code is.
			if (!result.canMultiPlay) {
				ShowDialog(
					null,
					GameString.GetString(Message.Common_msg.COOP_MIN_STABLE_VERSION_DIALOG_MSG),
					()=>{
						Native.LaunchMyselfMarket();
					},
					()=>{}
				);
				return;
			}
			

				ErrorCode errorCode	= result.GetErrorCode();
				switch (errorCode) {
					case ErrorCode.NON_ERROR:
						
						ShowDialog(
							null,
							string.Format( GameString.GetString(Message.Common_msg.COOP_LINE_CONFIRM_MSG),result.userLobby.ownerUser.name ),
							()=> {
								MenuLobbySelect.LoadCoopBattleScene(result.userLobby);
							}
						);
						// A tutorial flag of 0 in the response leaves the cached flags as they
						// are.
						if (result.tutorialFlag != 0) {
							Singleton<LocalCacheManager>.I.TutorialFlag = result.tutorialFlag;
						}
						break;

					default:
						if (failed != null) {
							failed();
						}
					Dialog.ErrorDialog(result, (errorcode) => {
							// Only the APV mismatch error also sends the user to the store after
							// the dialog closes.
							if(errorcode == ErrorCode.ERR_COOP_FIND_NOT_MATCHING_APV)
							{
								Native.LaunchMyselfMarket();
							}
					});
					break;
				}

			}, 
			null, false
		);
	}
	#endregion

	#region Member
	/// <summary>
	/// Read-only here; only a successful Login sets the backing field.
	/// </summary>
	public int USER_ID {
		get { return m_USER_ID; }
	}
	public LoginBonusModel BonusData
	{
		get { return m_BonusData; }
		set { m_BonusData = value; }
	}
	public bool IsLogining
	{
		get { return m_IsLogining; }
		set { m_IsLogining = value; }
	}
	public bool IsAdvancedUser
	{
		get { return m_IsAdvancedUser; }
		set { m_IsAdvancedUser = value; }
	}
	public Menu_LobbySelect MenuLobbySelect {
		get {
			// Fetched lazily, and fetched again whenever the cached menu compares equal to null,
			// as a destroyed Unity object does.
			if (m_MenuLobbySelect == null) {
				m_MenuLobbySelect	= GUIManager.GetMenu<Menu_LobbySelect>();
			}
			return m_MenuLobbySelect;
		}
	}

	#endregion

	#region Utility Method

	/// <summary>
	/// ローディング中だけ OK 、OKCancel ダイアログを表示する
	/// </summary>
	void ShowDialog(string title, string description, System.Action onForward = null, System.Action onBack = null)
	{
		// In Battle the action dialog is used instead, and onForward defaults to an empty action
		// so it is never null there.
		if (Application.loadedLevelName == "Battle")
		{
			if (onForward == null)
			{
				onForward = ()=>{};
			}
			// Battle中は通知くる前の状態に戻してから通知を表示する
			GUIManager.GetMenu<Menu_ActionDialog>().OnOpenWithAction(onForward, onBack, title, description);
			return;
		}
		
		EX2D_DialogType dialogType;
		// Passing onBack selects a YES/NO dialog; without it an OK dialog is used.
		if (onBack == null)
		{
			dialogType = EX2D_DialogType.OK;
		}
		else
		{
			dialogType = EX2D_DialogType.YESNO;
		}

	    // An open web view is escaped before the dialog opens.
	    if(GUIManager.GetMenu<Menu_WebView>().GetState() == EX2D_GUIController.State.Opened)
	    {
	        GUIManager.GetMenu<Menu_WebView>().OnEscape();
	    }

	    Dialog.Open("FadeIn", description, dialogType, (pressedButton) =>
	    {
	        // For an OK dialog, onForward runs whatever button is reported. For YES/NO, YES runs
	        // onForward and any other button runs onBack.
	        if (dialogType == EX2D_DialogType.OK)
	        {
	            if (onForward != null)
	            {
	                onForward();
	            }
	        }
	        else if (pressedButton == EX2D_DialogButtonType.YES)
	        {
	            if (onForward != null)
	            {
	                onForward();
	            }
	            return;
	        }
	        else
	        {
	            if (onBack != null)
	            {
	                onBack();
	            }
	        }
	    });
	}

	/// <summary>
	/// PlayerPrefsに保存したLobbyTokenを返す
	/// </summary>
	public static string GetPartnerLobbyToken() {
		
		// PlayerPrefs.GetString returns an empty string when the key is missing, which
		// CheckLobbyToken treats as no pending token.
		string	lobbyToken	= PlayerPrefs.GetString( LoginManager.PLAYER_PREFS_KEY_FOR_LOBBY_TOKEN );
		
		return lobbyToken;
	}


	/// <summary>
	///  PlayerPrefsに保存したLobbyTokenを消す
	/// </summary>
	public static void ClearPartnerLobbyToken() {
		PlayerPrefs.DeleteKey( LoginManager.PLAYER_PREFS_KEY_FOR_LOBBY_TOKEN );
		// Save writes the deletion to disk at once instead of waiting for the application to quit.
		PlayerPrefs.Save();
	}

	#endregion

	/// <summary>共通AssetBundleのバージョン</summary>
	public int SE_Version
	{
		get
		{
			// Set from the login response's sabv value; it is 0 until a login response arrives.
			return this.se_Assetbundle_Version;
		}
	}
}
