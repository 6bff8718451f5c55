/*
 * Runs the opening screen. On open it does one of three things: forwards to the panel named by the
 * scene setting, offers to resume a saved battle, or shows the title with its logo and button
 * animations. A resume runs LoginAndReturn2Battle, then Return2Battle, which sends a co-op, quest
 * or tower request, then Move2Battle or Move2Battle_Tower. Those stage battle data in
 * DataTransferManager, load assets, capture the characters and load the Battle scene. Network
 * errors go to ErrorRetryCallback, which either loops back to login or deletes the saved-battle
 * keys and shows the title. m_SaveData is read once in OnOpened, and every later resume step
 * depends on it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SmoothMoves;

public class Menu_Opening : EX2D_GUIController
{
	/// <summary>
	/// Set to true once a resume starts, and OnButtonPressed ignores every button while it is set;
	/// it goes back to false wherever the saved-battle keys are deleted.
	/// </summary>
	bool m_Return2Battle = false;
	/// <summary>
	/// True when OnOpened forwards straight to another panel, so this screen's buttons stay inert;
	/// false on the title path.
	/// </summary>
	bool m_IsButtonLocked = false;
	public GameObject ButtonAdvancedLogin;
	[SerializeField] private MeshRenderer m_Logo;
	[SerializeField] private exSpriteBorder m_Mask;
	[SerializeField] private ToggleColorTweener m_LogoTween1;
	[SerializeField] private ToggleColorTweener m_LogoTween2;
	[SerializeField] private ToggleColorTweener m_StartButtonTween;
	[SerializeField] private ToggleColorTweener m_AdvancedButtonTween;
	[SerializeField] private TextMeshHelper m_textVersion;

	/// <summary>
	/// Scale and offset applied to the shared background object for one orientation;
	/// GetBackgroundSetting uses the first entry whose orientation matches.
	/// </summary>
	[Serializable]
	public class BackgroundSetting
	{
		public OrientationManager.Orientation orientation;
		public Vector2 scale;
		public Vector2 offset;
	}
	[SerializeField] private BackgroundSetting[] backgroundSettings;

	/// <summary>
	/// Saved-battle record deserialized in OnOpened; null means there is nothing to resume.
	/// Return2Battle and both Move2Battle methods read it without a null check, so it must be set
	/// before a resume begins.
	/// </summary>
	CheckBattleExistSaveModel m_SaveData = null;
	BattleSaveModel m_BattleSaveData = null;

	void Awake()
	{
		// For any host other than US_PRODUCTION, the host enum name goes directly in front of
		// "Ver. " with no separator; production shows just "Ver. " followed by the native version
		// name.
		string HttpHostType = string.Empty;
		if(Singleton<HTTP>.I.HttpHostType != HTTP_HOST.US_PRODUCTION) {	// 本番以外の場合
			HttpHostType = Singleton<HTTP>.I.HttpHostType.ToString();
		}

		m_textVersion.text = HttpHostType + "Ver. " + NetworkNative.getNativeVersionName();
	}

	/// <summary>
	/// The GUI camera is assigned to the mask before base.LoadAPIData runs. Stale save data from an
	/// earlier visit is dropped, and the tutorial overlay is closed. The Android sign-in step is
	/// reached only in release builds when not yet logged in.
	/// </summary>
	protected override void LoadAPIData() {
		GUICamera = Singleton<GUIManager>.I.GUICamera;
		m_Mask.renderCamera = GUICamera;
		m_SaveData = null;	// 保存データをクリア

		base.LoadAPIData();

		// チュートリアルのUI部分を閉じる関数
		UITutorialManager UITut = Singleton<UITutorialManager>.I;
		if ( UITut != null ) {
			UITut.CloseTutObjects();
			UITut.Current = null;
		}

		// リリースビルド以外では処理をしない
		if(!Property.release) {
			return;
		}

		// ログイン済みの場合は認証処理は済んでいる
		if(Singleton<LoginManager>.I.Logined) {
			return;
		}

		// GooglePlayGames認証に失敗していて、サインインしたことがある場合はアクセストークン取得
		//（サインインしたことがないのにアクセストークンを要求すると内部UIがでてしまうため）
		if(PlayerPrefs.GetString("have_ever_signin", "false") == "true") {
			AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

			AndroidJavaClass cls_Plugin
				= new AndroidJavaClass(Property.BundleIdentifier + ".GooglePlayGamesPlugin");
			cls_Plugin.CallStatic("connect", obj_Activity);
		}
	}

	/// <summary>
	/// Skipped while the panel is inactive; the background is adjusted before the base class reacts
	/// to the orientation change.
	/// </summary>
	public override void OnOrientationChanged(OrientationManager.Orientation orientation)
	{
		if (!gameObject.activeInHierarchy) return;

		SetBackgroundSetting(orientation);

		base.OnOrientationChanged(orientation);
	}

	protected override void OnPreClose()
	{
		// Applies whichever entry is configured for UNKNOWN to the background as the panel starts
		// to close.
		SetBackgroundSetting(OrientationManager.Orientation.UNKNOWN);

		base.OnPreClose();
	}

	override public void OnClosed()
	{
		// The logo's shared material is released from memory when the panel closes.
		var material = m_Logo.sharedMaterial;
		Resources.UnloadAsset(material);

		base.OnClosed();
	}

	void SigninToGameCenterIfNeeded()
	{

	}

	override public void OnOpened()
	{
		// リソースをクリアしオーファンアセットを消すシーケンスを最初に一度だけ通す
		if(PlayerPrefs.GetInt("sbu43abdel", 0) == 0) {	// 初回起動時
			Cache.DeleteCache();			// 書き出したキャッシュファイルを消す
			PlayerPrefs.SetInt("sbu43abdel", 1);
			PlayerPrefs.Save();
		}

		base.OnOpened();

		SigninToGameCenterIfNeeded();

		// Places the background for the current orientation before any branch below opens other
		// menus.
		SetBackgroundSetting(Singleton<OrientationManager>.I.CurrentMode);

		// 開始演出
		if(Singleton<GUIManager>.I != null) Singleton<GUIManager>.I.ClearStack();

		// 遷移情報取得
		SceneSettingModel iSceneSetting = Singleton<SceneManager>.I.SceneSettingModel;

		// NON and OPENING_WITH_FADEIN both mean "stay on the title". Any other value closes this
		// panel and opens target menus. A value not matched by the switch closes it and opens
		// nothing.
		if(iSceneSetting != null
		   && iSceneSetting.NextPanel != SCENE_PANEL_NAME.NON
		   && iSceneSetting.NextPanel != SCENE_PANEL_NAME.OPENING_WITH_FADEIN) {	// バトル外に遷移する場合
			m_IsButtonLocked = true;
			Singleton<Sounds>.I.PrepareUIBGM();

			ClosePanel("None");

			switch(iSceneSetting.NextPanel) {
			case SCENE_PANEL_NAME.HOME:
				Singleton<UITutorialManager>.I.LoadParam();
				GUIManager.GetMenu<Menu_Face>().OpenPanel("None", true);
				// The callback is assigned before OpenPanel so it is in place when the home menu
				// finishes opening. The background switches to "bg_02" without a fade, then BGM
				// and both fade-ins run in its completion action.
				GUIManager.GetMenu<Menu_Home>().OnOpenedExt = () => {
					Singleton<GUIBgManager>.I.ChangeBGWithNoFade(
						"bg_02",
						() => {
							Singleton<Sounds>.I.PlayBGM(BGMClips.BGM_Menu_DL);
							Singleton<GUIBgManager>.I.FadeIn();
							Singleton<GUIBgManager>.I.FadeIn4Quest();
						}
					);
				};

				GUIManager.GetMenu<Menu_Home>().OpenPanel("None", true);
				GUIManager.GetMenu<Menu_Model>().OpenPanel("None", true);
				break;

			case SCENE_PANEL_NAME.QUEST:
				GUIManager.GetMenu<Menu_Quest>().OnOpenedExt = ()=>{
					Singleton<GUIBgManager>.I.FadeIn();
				};
				GUIManager.GetMenu<Menu_Quest>().OpenPanel("None", true);
				GUIManager.GetMenu<Menu_Face>().OpenPanel("None", true);
				break;

			case SCENE_PANEL_NAME.TALK:
				Menu_Talk menu_talk = GUIManager.GetMenu<Menu_Talk>();
				if(menu_talk) {
					// The talk menu receives exactly two values, talk number first and asset
					// bundle version second.
					menu_talk.SetExtendValue(new int[]{iSceneSetting.TalkNo, iSceneSetting.TalkAssetBundleVersion});
					menu_talk.OpenPanel("None", true);
				}
				break;

			case SCENE_PANEL_NAME.COOP:
				GUIManager.GetMenu<Menu_LobbySelect>().OnOpenedExt = ()=>{
					Singleton<GUIBgManager>.I.FadeIn();
				};
				GUIManager.GetMenu<Menu_LobbySelect>().OpenPanel("None", true);
				GUIManager.GetMenu<Menu_Face>().OpenPanel("None", true);
				break;
			}
		}
		else {

			// The advanced-login button is shown only when no cookie exists; StartButtonTweenImpl
			// later animates it only if it is active.
			ButtonAdvancedLogin.SetActive(!CookieManager.HasCookie());
			m_IsButtonLocked = false;

			// 保存データが存在するかどうか
			m_SaveData = SerializeHelper.Deserialize<CheckBattleExistSaveModel>(SerializeHelper.CHECK_BATTLE_EXIST_SAVE_DATA);
			if(m_SaveData != null) {

				// With no lobby token, a plain resume confirmation is shown. With a token, a
				// lobby-specific message appears, and the token is cleared whichever button is
				// pressed.
				string lobby_token = LoginManager.GetPartnerLobbyToken();
				if(string.IsNullOrEmpty(lobby_token)) {
					ShowConfirmReturnToBattleDialog(
						() => {	//	はい
							LoginAndReturn2Battle();
						},
						() => {	//	いいえ
							Singleton<Sounds>.I.PrepareUIBGM();
							US_GotoTitle();
						}
					);
				} else {
					Dialog.Open(
						"ScaleIn"
						, GameString.GetString(Message.Common_msg.COOP_LINE_CAN_NOT_MOVE_LOBBY_IN_BATTLE)
						, EX2D_DialogType.YESNO
						, (buttonType) => {
							LoginManager.ClearPartnerLobbyToken();
							switch(buttonType) {
							case EX2D_DialogButtonType.YES:
							case EX2D_DialogButtonType.OK:
								LoginAndReturn2Battle();
								break;
							case EX2D_DialogButtonType.NO:
								Singleton<Sounds>.I.PrepareUIBGM();
								US_GotoTitle();
								break;
							}
						}
					);
				}
			} else {
				Singleton<Sounds>.I.PrepareUIBGM();
				// OPENING_WITH_FADEIN fades the background in first and calls US_GotoTitle from
				// the fade's completion; otherwise it is called immediately.
				if(iSceneSetting != null && iSceneSetting.NextPanel == SCENE_PANEL_NAME.OPENING_WITH_FADEIN) {
					Singleton<GUIBgManager>.I.FadeIn(US_GotoTitle);
				}
				else {
					US_GotoTitle();
				}
			}
		}
	}

	/// <summary>
	/// The flag is set before login so buttons stay locked throughout. Success calls Return2Battle;
	/// any other code opens ErrorRetryCallback, which can call back here, forming the retry loop.
	/// </summary>
	public void LoginAndReturn2Battle()
	{
		m_Return2Battle = true;
		Singleton<GUIManager>.I.DispConnecting(true, false, LayerMaskDef.Default);

		Singleton<LoginManager>.I.Login(
			(errorCode) => {
				switch(errorCode) {
				case ErrorCode.ERR_NONE:
					Return2Battle();
					break;

				default:
					ErrorRetryCallback();
					break;
				}
			}
		);
	}

	// 通信中の画面を挟まず直接戻るかどうか確認する
	void ShowConfirmReturnToBattleDialog(System.Action onOK, System.Action onCancel)
	{
		Dialog.Open("ScaleIn"
			, GameString.GetString(Message.Common_msg.CONFIRM_RETURN_TO_BATTLE)
			, EX2D_DialogType.YESNO
			, (buttonType) => {
				// YES and OK both confirm; a NO press runs onCancel, and any other button type
				// runs neither action.
				switch(buttonType) {
				case EX2D_DialogButtonType.YES:
				case EX2D_DialogButtonType.OK:
					onOK();
					break;

				case EX2D_DialogButtonType.NO:
					onCancel();
					break;
				}
			}
		);
	}

	private void US_GotoTitle()
	{
		// With no cookie the normal title sequence runs. With a cookie, this clears the
		// saved-battle keys, closes the overlay menus, hides the start button, and heads home
		// without the title animation.
		if(!CookieManager.HasCookie()) {	// US_登録していない場合
			GotoTitle();
			return;
		}

		// 再度タイトルに帰ってくるかもしれないため、わざわざキーを削除する
		BattleSaveHelper.DeleteKey(SerializeHelper.BATTLE_SAVE_DATA);
		BattleSaveHelper.DeleteKey(SerializeHelper.CHECK_BATTLE_EXIST_SAVE_DATA);
		m_Return2Battle = false;
		Singleton<GUIManager>.I.DispLoadingTips(false);

		GUIManager.GetMenu<Menu_Face>().ClosePanel("None");
		GUIManager.GetMenu<Menu_Footer>().ClosePanel("None");
		GUIManager.GetMenu<Menu_Title>().ClosePanel("None");

		m_StartButtonTween.gameObject.SetActive(false);

		// US_エラーケース※ロビー中goHomeとコンティニュー処理
		if(!string.IsNullOrEmpty(LoginManager.GetPartnerLobbyToken()))
		{
			// With a partner lobby token present, the advanced prompt is skipped and the flow goes
			// home directly.
			Singleton<LoginManager>.I.CheckLobbyToken();
			GoHome(true);
			return;
		}

		// Input is disabled while the prompt is up. YES logs in and opens the advanced menu; any
		// other button re-enables input and goes home.
		if(!Singleton<UserSettings>.I.IsAdvanced && CookieManager.HasCookie()) {
			ControllerEnabled = false;

			Dialog.Open("ScaleIn"
				, GameString.GetString(Message.Common_msg.ADVANCED_INFO_0003)
				, EX2D_DialogType.YESNO
				, (buttonType) => {
					switch(buttonType) {
					case EX2D_DialogButtonType.YES:
						TryLogin(() => {
							GoAdvanced();
						});
						break;

					default:
						ControllerEnabled = true;
						GoHome(true);
						break;
					}
				}
			);
		} else {
			// 問題なければ進める
			GoHome(true);
		}
	}

	private void GotoTitle()
	{
		// 再度タイトルに帰ってくるかもしれないため、わざわざキーを削除する
		BattleSaveHelper.DeleteKey(SerializeHelper.BATTLE_SAVE_DATA);
		BattleSaveHelper.DeleteKey(SerializeHelper.CHECK_BATTLE_EXIST_SAVE_DATA);
		m_Return2Battle = false;
		Singleton<GUIManager>.I.DispLoadingTips(false);

		// Tweens are reset before the fade so the logo and buttons start from their initial state
		// when StartLogoTween runs.
		InitLogoTween();

		GUIManager.GetMenu<Menu_Face>().ClosePanel("None");
		GUIManager.GetMenu<Menu_Footer>().ClosePanel("None");
		GUIManager.GetMenu<Menu_Title>().ClosePanel("None");

		FadeIn(() => {
			StartLogoTween();

			Debug.Log("suv\tMenu_Opening");
			// ロビー中であれば
			if(!string.IsNullOrEmpty(LoginManager.GetPartnerLobbyToken()))
			{
				Singleton<LoginManager>.I.CheckLobbyToken();
				StartButtonTween();
				// This early return skips the hide at the end of the callback, so the mask is
				// hidden here as well.
				m_Mask.gameObject.SetActive(false);
				return;
			}

			// Same prompt as in US_GotoTitle, except that declining reveals the title buttons
			// instead of going home.
			if(!Singleton<UserSettings>.I.IsAdvanced && CookieManager.HasCookie()) {
				ControllerEnabled = false;

				Dialog.Open("ScaleIn"
					, GameString.GetString(Message.Common_msg.ADVANCED_INFO_0003)
					, EX2D_DialogType.YESNO
					, (buttonType) => {
						switch(buttonType) {
						case EX2D_DialogButtonType.YES:
							TryLogin(() => {
								GoAdvanced();
							});
							break;

						default:
							ControllerEnabled = true;
							StartButtonTween();
							break;
						}
					}
				);
			} else {
				// 問題なければ進める
				StartButtonTween();
			}

			// 外部呼び出しでこちらを触らないように非表示にしとく
			m_Mask.gameObject.SetActive(false);
		});
	}

	/// <summary>
	/// With usLogin false, the order is login, fade out (mask alpha 0 to 1), then the transition to
	/// home. With true, it is fade in, login, then US_GoHome without a fade-out. Both reach the
	/// home only when login succeeds, because TryLogin handles failure.
	/// </summary>
	void GoHome(bool usLogin = false)
	{
		if(!usLogin) {
			TryLogin(() => {
				FadeOut(() => {
					Singleton<GUIManager>.I.DispLoadingTips(true, "LOGIN");
					Singleton<GUIManager>.I.DispConnecting(true);

					Singleton<GUIBgManager>.I.Transition(
						this, GUIManager.GetMenu<Menu_Home>(), () => {
							m_Mask.gameObject.SetActive(false);
							Menu_Face home_face = GUIManager.GetMenu<Menu_Face>();

							GUIManager.GetMenu<Menu_Model>().OpenPanel("None", false);
							home_face.OpenPanel("None", true);
						}, () => {
						}, "bg_02", false, true);
				});
			});
		} else {
			FadeIn(() => {
				TryLogin(() => {
					US_GoHome();
				});
			});
		}
	}

	/// <summary>
	/// The transition to home over "bg_02": the mask is hidden, then the model and face menus open
	/// in its completion action.
	/// </summary>
	private void US_GoHome()
	{
		Singleton<GUIManager>.I.DispLoadingTips(true, "LOGIN");
		Singleton<GUIManager>.I.DispConnecting(true);

		Singleton<GUIBgManager>.I.Transition(
			this, GUIManager.GetMenu<Menu_Home>(), () => {
				m_Mask.gameObject.SetActive(false);
				Menu_Face home_face = GUIManager.GetMenu<Menu_Face>();

				GUIManager.GetMenu<Menu_Model>().OpenPanel("None", false);
				home_face.OpenPanel("None", true);
			}, () => {
			}, "bg_02", false, true);
	}

	/// <summary>
	/// Opens the advanced menu over "bg_02", then starts the menu BGM and opens the face menu once
	/// the transition completes.
	/// </summary>
	void GoAdvanced()
	{
		Singleton<GUIBgManager>.I.Transition(
			this,
			GUIManager.GetMenu<Menu_Advanced>(),
			() => {
				Singleton<Sounds>.I.PlayBGM(BGMClips.BGM_Menu_DL);
				GUIManager.GetMenu<Menu_Face>().OpenPanel("None", true);
			}, null, "bg_02", true, false);
	}

	/// <summary>
	/// Sorts a copy, so the caller's list is unchanged. firstId goes first, secondId second, and
	/// the rest follow in ascending id order. Example: ids [5,2,9,7] with first 9 and second 7 give
	/// [9,7,2,5].
	/// </summary>
	List<CharaModel> CharacterSort(List<CharaModel> charas, int firstId, int secondId)
	{
		List<CharaModel> sortedModels = new List<CharaModel>(charas);
		sortedModels.Sort((c1, c2) => {
			if(c1.charaId == c2.charaId) return 0;
			if(c1.charaId == firstId) return -1;
			if(c2.charaId == firstId) return 1;
			if(c1.charaId == secondId) return -1;
			if(c2.charaId == secondId) return 1;

			return c1.charaId - c2.charaId;
		});
		return sortedModels;
	}

	void Return2Battle()
	{
		m_Return2Battle = true;
		Singleton<GUIManager>.I.DispConnecting(true, false, LayerMaskDef.Default);

		// For co-op, an empty token goes straight to the retry dialog without sending any request.
		if(m_SaveData.IsCoop) {

			if(string.IsNullOrEmpty(m_SaveData.Token)) {
				ErrorRetryCallback();
				return;
			}
			Singleton<HTTPRequest2>.I.RequestAPI<UserBattleModel>("/coop/battle",
				HTTP.MakePostParams2("myIndexes", m_SaveData.OwnIndexes,
					"partnerIndexes", m_SaveData.PartnerIndexes,
						"token", m_SaveData.Token),
				result => {
					Singleton<GUIManager>.I.DispConnecting(false, false, LayerMaskDef.Default);

					Move2Battle(result);
				}
			);
		}
		else if(!m_SaveData.QuestInfo.IsTower) {
			Singleton<HTTPRequest2>.I.RequestAPI<UserBattleModel>("/quest/battle",
				HTTP.MakePostParams2("token", m_SaveData.Token,
					"questId", m_SaveData.QuestInfo.QuestId),
				result => {
					Singleton<GUIManager>.I.DispConnecting(false, false, LayerMaskDef.Default);
					Move2Battle(result);
				}
			);
		}
		else if(m_SaveData.QuestInfo.IsTower) {
			QuestBattleHelper battle_helper = new QuestBattleHelper();
			battle_helper.SetQuestBattleToken(m_SaveData.Token);
			QuestBattleRequestInterface request_interface = new QuestBattleRequestInterface(
				battle_helper.RequestEventTowerBattle);
			request_interface.Invoke(int.Parse(m_SaveData.QuestInfo.QuestId),
				int.Parse(m_SaveData.QuestInfo.PartnerId),
				GetOrderedCharaIds(), m_SaveData.EventToken,
				() => {
					// The first action shows the connecting overlay and locks input, and the
					// second hides it and unlocks. They are passed along with the success handler
					// Move2Battle_Tower and the failure handler QuestBattleRequestFailed.
					Singleton<GUIManager>.I.DispConnecting(true, true, LayerMaskDef.GUI);
					ControllerEnabled = false;
					IsButtonLocked = true;
				},
				() => {
					Singleton<GUIManager>.I.DispConnecting(false);
					ControllerEnabled = true;
					IsButtonLocked = false;
				},
				Move2Battle_Tower,
				QuestBattleRequestFailed);
		}
	}

	/// <summary>
	/// Returns exactly two ids, the first character followed by the second.
	/// </summary>
	List<int> GetOrderedCharaIds()
	{
		List<int> ret = new List<int>();
		ret.Add(Singleton<UserSettings>.I.FirstCharacterId);
		ret.Add(Singleton<UserSettings>.I.SecondCharacterId);
		return ret;
	}

	private void Move2Battle(UserBattleModel result)
	{
		// On success, battle data is staged and assets are loaded. Any of the four connection-type
		// errors opens the retry dialog. Any other error shows an error dialog, then clears the
		// saved keys and returns to the title.
		switch(result.GetErrorCode()) {
		case ErrorCode.ERR_NONE:
			{
				// アセットバージョンの退避
				Singleton<DataTransferManager>.I.ResistAssetVersion = result.resist_version;
				Singleton<DataTransferManager>.I.CharacterResourcesVersion = result.crabv;
				Singleton<DataTransferManager>.I.GimmickResourcesVersion = result.grabv;

				Singleton<GUIManager>.I.DispConnecting(true, false, LayerMaskDef.Default);

				Menu_Quest menu_quest = GUIManager.GetMenu<Menu_Quest>();


				// Only non-co-op decks are reordered so the chosen first and second characters
				// lead.
				if(m_SaveData != null && !m_SaveData.IsCoop) {
					result.deck = CharacterSort(result.deck, Singleton<UserSettings>.I.FirstCharacterId, Singleton<UserSettings>.I.SecondCharacterId);
				}


				Singleton<DataTransferManager>.I.BattleData = result;
				Singleton<DataTransferManager>.I.BattleData.tutorialFlag = m_SaveData.TutorialFlag;
				Singleton<DataTransferManager>.I.BattleToken = m_SaveData.Token;

				m_SaveData.QuestInfo.PartnerId = string.Empty;	// BattleGate.UserBattle―CreateDataに合わせる

				menu_quest.SetQuestInfo(m_SaveData.QuestInfo.PartnerId, m_SaveData.QuestInfo.QuestId);

				// The load list holds the commands of every non-null deck member, one command per
				// enemy model, and the parameter index last.
				List<LoadCommand> commandList = new List<LoadCommand>();
				foreach (CharaModel chara_model in result.deck) {
					if(chara_model == null) continue;
					commandList.AddRange(chara_model.GetLoadCommandList());
				}

				foreach (EnemyModel enemy_model in result.battle.enemyModels) {
					commandList.Add(new LoadCommand(enemy_model.model, enemy_model.modelVersion, false));
				}

				commandList.Add(new LoadCommand(result.parameterIndexPath, result.parameterIndexCK, result.parameterIndexVersion, false));

				Singleton<ResourceManager>.I.Load(commandList,
					(holders => {
						GameObject old_player_prefab = Resources.Load(CharacterGenerator.UIPlayerPrefabPath) as GameObject;
						List<GameObject> player_list = new List<GameObject>();
						foreach (CharaModel chara_model in result.deck) {
							var new_player_obj = Instantiate(old_player_prefab) as GameObject;
							UIPlayer new_player = new_player_obj.GetComponent<UIPlayer>();

							new_player.Init(chara_model, LayerMaskDef.GUIModel, null, null);
							// Characters are spread 100 units apart on x and z by list position;
							// the third one is placed at (200, 0, 200).
							new_player_obj.transform.position = new Vector3(1f, 0f, 1f) * 100f * player_list.Count;
							player_list.Add(new_player_obj);
						}

						menu_quest.CaptureCharacter(player_list, () => {
							Singleton<Sounds>.I.UnloadUIBGM();

							// All three assets are read from the parameter-index holder before
							// that holder is unloaded and the Battle scene loads.
							Singleton<DataTransferManager>.I.ParameterIndex 
								= holders[result.parameterIndexPath].Resource as ParameterIndex;
							Singleton<DataTransferManager>.I.GimmickData 
								= holders[result.parameterIndexPath].GetAssetByType(typeof(GimmickParameter));
							Singleton<DataTransferManager>.I.GimmickTypeData 
								= holders[result.parameterIndexPath].GetAssetByType(typeof(GimmickTypeParameter));
							holders[result.parameterIndexPath].Unload();

							Singleton<SceneManager>.I.Load(SceneManager.Scene.Battle);
						});
					}));
			}
			// Runs only in the success case, right after the asset load is started.
			NetworkNative.unlockAchievement(result.achievement);
			break;
		case ErrorCode.ERR_API_REQUEST_CONNECTION_TIMEOUT:
		case ErrorCode.ERR_UNCONNECTED:
		case ErrorCode.ERR_UNCONNECTED_ANDROID_EOF_EXCEPTION:
		case ErrorCode.ERR_UNCONNECTED_ANDROID_FILE_NOT_FOUND_EXCEPTION:
			ErrorRetryCallback();
			break;

		default:
			Dialog.ErrorDialog(result, (errorCode) => {
				// 戦闘に失敗したのでデータは削除
				BattleSaveHelper.DeleteKey(SerializeHelper.BATTLE_SAVE_DATA);
				BattleSaveHelper.DeleteKey(SerializeHelper.CHECK_BATTLE_EXIST_SAVE_DATA);
				m_Return2Battle = false;

				GotoTitle();
			});
			break;
		}
	}

	/// <summary>
	/// Success handler for tower battles. It stages the battle data, a clone of the quest info
	/// updated with the final and boss-stage flags from the result, and the initial info. The token
	/// is stored only when non-empty.
	/// </summary>
	private void Move2Battle_Tower(UserBattleModel result)
	{
		Menu_Quest menu_quest = GUIManager.GetMenu<Menu_Quest>();
		QuestBattleHelper battle_helper = new QuestBattleHelper();

		Singleton<DataTransferManager>.I.BattleData = result;
		Singleton<DataTransferManager>.I.BattleData.tutorialFlag = m_SaveData.TutorialFlag;
		Singleton<DataTransferManager>.I.QuestInfo = m_SaveData.QuestInfo.Clone<QuestInfo>();
		Singleton<DataTransferManager>.I.QuestInfo.IsFinalQuest = result.maxStage;
		Singleton<DataTransferManager>.I.QuestInfo.IsBossStage = result.isBossStage;
		Singleton<DataTransferManager>.I.InitialInfo = m_SaveData.InitialInfo.Clone<QuestInitialInfo>();
		if(!string.IsNullOrEmpty(m_SaveData.Token)) {
			Singleton<DataTransferManager>.I.BattleToken = m_SaveData.Token;
		}

		battle_helper.DownloadBattleAssets(result, () => {
			menu_quest.CreateCharacterGenerators(characterGeneratorList => {
				for(int i = 0; i < characterGeneratorList.Count; i++) {
					CharacterGenerator generator = characterGeneratorList[i];
					// Skeletons are spaced 1000 units apart by index; index 1 lands at (1000, 0,
					// 1000).
					generator.SkeletonClone.transform.position = new Vector3(1f, 0f, 1f) * 1000f * i;
				}
				menu_quest.CaptureCharacter(characterGeneratorList.ConvertAll<GameObject>(g => {
					return g.SkeletonClone;
				}), () => {
					Singleton<Sounds>.I.UnloadUIBGM();
					Singleton<SceneManager>.I.Load(SceneManager.Scene.Battle);
				});
			});
		});
	}

	private void QuestBattleRequestFailed(UserBattleModel result)
	{
		// Uses the same error split as Move2Battle: connection errors retry, anything else clears
		// the saved battle and shows the title.
		switch(result.GetErrorCode()) {
		case ErrorCode.ERR_API_REQUEST_CONNECTION_TIMEOUT:
		case ErrorCode.ERR_UNCONNECTED:
		case ErrorCode.ERR_UNCONNECTED_ANDROID_EOF_EXCEPTION:
		case ErrorCode.ERR_UNCONNECTED_ANDROID_FILE_NOT_FOUND_EXCEPTION:
			ErrorRetryCallback();
			break;

		default:
			Dialog.ErrorDialog(result, (errorCode) => {
				// 戦闘に失敗したのでデータは削除
				BattleSaveHelper.DeleteKey(SerializeHelper.BATTLE_SAVE_DATA);
				BattleSaveHelper.DeleteKey(SerializeHelper.CHECK_BATTLE_EXIST_SAVE_DATA);
				m_Return2Battle = false;

				GotoTitle();
			});
			break;
		}
	}

	/// <summary>
	/// Two-step dialog. YES retries the login. NO asks for confirmation: confirming YES discards
	/// m_SaveData and both keys and shows the title, while NO retries as well.
	/// </summary>
	void ErrorRetryCallback()
	{
		Dialog.Open("FadeIn"
			, GameString.GetString(Message.Common_msg.NETWORK_ERROR_YESNO)
			, EX2D_DialogType.YESNO
			, (button_type) => {
				switch(button_type) {
				case EX2D_DialogButtonType.YES:
					LoginAndReturn2Battle();
					break;

				case EX2D_DialogButtonType.NO:   // データを削除して初期化させる
					Dialog.Open("FadeIn"
						, GameString.GetString(Message.Common_msg.CONTINUE_CHECK)
						, EX2D_DialogType.YESNO
						, (button_type2) => {
							switch(button_type2) {
							case EX2D_DialogButtonType.YES:
								m_SaveData = null;
								BattleSaveHelper.DeleteKey(SerializeHelper.BATTLE_SAVE_DATA);
								BattleSaveHelper.DeleteKey(SerializeHelper.CHECK_BATTLE_EXIST_SAVE_DATA);
								m_Return2Battle = false;

								GotoTitle();
								break;
							case EX2D_DialogButtonType.NO:
								LoginAndReturn2Battle();
								break;
							}
						});
					break;
				}
			});
	}

	void FadeIn(Action onFadeInComplete)
	{
		Fade(true, onFadeInComplete);
	}

	void FadeOut(Action onFadeOutComplete)
	{
		Fade(false, onFadeOutComplete);
	}

	void Fade(bool fadeIn, Action onFadeComplete)
	{
		// A fade-in animates mask alpha from 1 to 0, revealing the screen, and a fade-out from 0
		// to 1.
		float from = !fadeIn ? 0f : 1f;
		float to = !fadeIn ? 1f : 0f;
		bool play_bgm = false;

		m_Mask.gameObject.SetActive(true);
		// The mask is activated and the background swapped to "bg_start" before the tween starts,
		// so both fade directions show this background.
		Singleton<GUIBgManager>.I.ChangeBGWithNoFade("bg_start");

		iTween.ValueTo(m_Mask.gameObject, iTween.Hash(
			"from", from,
			"to", to,
			"onupdate", (Action<float>)((f) => {
				// During a fade-in the value starts at 1, so the first update already passes 0.33
				// and starts the title BGM. The captured flag keeps it to once per call, and a
				// fade-out never plays it.
				if(!play_bgm && f >= 0.33f && fadeIn) {
					Singleton<Sounds>.I.PlayBGM(BGMClips.BGM_MainTitle_DL);
					play_bgm = true;
				}
				m_Mask.color= new Color(1f, 1f, 1f, f);
			}),
			"oncomplete", onFadeComplete
		));
	}

	protected override void PlayOpenAnimation(string animationName)
	{
		// Plays the base animation, then runs the named EX2D transition on this object as well.
		base.PlayOpenAnimation(animationName);

		EX2D_GUITransition.ExecAnimation(gameObject, animationName);
	}

	/// <summary>
	/// Same pairing as the open animation, for closing.
	/// </summary>
	protected override void PlayCloseAnimation(string animationName)
	{
		base.PlayCloseAnimation(animationName);

		EX2D_GUITransition.ExecAnimation(gameObject, animationName);
	}

	void OpenFirstEvent()
	{
		Menu_FirstEvent menu = GUIManager.GetMenu<Menu_FirstEvent>();
		// Transitions to the first-event menu with empty callbacks and no background name.
		Singleton<GUIBgManager>.I.Transition(this, menu, () => {
		}, () => {
		}, null, false, false);
	}

	public override void OnButtonPressed(EX2D_Button iButton)
	{
		// バトルへ戻る
		if(m_Return2Battle) { return; }

		if(Singleton<LoginManager>.I.IsLogining) return;

		if(m_IsButtonLocked) { return; }

		switch(iButton.name) {
		// ゲームスタート
		case "ButtonStart":
			Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.TitleStart);

			// Without a cookie, the asset-list request is sent and the first event opens at once
			// without waiting for the response.
			if(!CookieManager.HasCookie()) {
				Singleton<HTTPRequest2>.I.RequestAPI<UserAssetListModel>("/user/assetlist",
					(UserAssetListModel userAssetList) => {
						if(!userAssetList.IsError()) {
							Singleton<LoginManager>.I.DownloadAssetBundleList = userAssetList.downloadAssetList;
							AssetBundleModel characterAsset = userAssetList.downloadAssetList.Find(x => {
								return x.name == "resource/CharacterResourceList";
							});
							AssetBundleModel monsterAsset = userAssetList.downloadAssetList.Find(x => {
								return x.name == "resource/MonsterGimmickResourceList";
							});
							// Resource versions are stored only when both list entries are found;
							// the download list itself is stored whenever the response has no
							// error.
							if(characterAsset != null && monsterAsset != null) {
								Singleton<DataTransferManager>.I.CharacterResourcesVersion = characterAsset.version;
								Singleton<DataTransferManager>.I.GimmickResourcesVersion = monsterAsset.version;
							}
						}
					}
				);
				OpenFirstEvent();
			} else {
				GoHome();
			}

			return;

		// 引継ぎへ
		case "ButtonAdvancedLogin":
			ClosePanel("None");
			GUIManager.GetMenu<Menu_AdvancedLogin>().OpenPanel("None", false);
			return;

		default:
			break;
		}

		// Any button other than the two handled above simply closes this panel.
		ClosePanel("None");
	}

	void TryLogin(Action onLoginCompleted)
	{
		// Input is disabled during login and re-enabled on any result. A null callback is allowed.
		// On failure, if still active, it transitions to a fresh opening screen.
		ControllerEnabled = false;
		Singleton<LoginManager>.I.Login(
			(errorCode) => {
				ControllerEnabled = true;

				switch(errorCode) {
				case ErrorCode.ERR_NONE:
					if(onLoginCompleted != null) { onLoginCompleted(); }
					break;

				default:
					if (gameObject.activeInHierarchy) Singleton<GUIBgManager>.I.Transition(this, GUIManager.GetMenu<Menu_Opening>(), null, null, null, false, true);
					break;
				}
			}
		);
	}

	public override void OnEscape()
	{
		// The back key goes to an active web view first; otherwise it quits the application.
		Menu_WebView webview = GUIManager.GetMenu<Menu_WebView>();
		if(webview != null && webview.gameObject.activeInHierarchy) {
			webview.OnEscape();
		}
		else {
			Native.applicationQuit();
		}
	}

	private void InitLogoTween()
	{
		m_LogoTween1.Init();
		m_LogoTween2.Init();
		// Logo scales are reset to one along with the tween states.
		m_LogoTween1.transform.localScale = Vector3.one;
		m_LogoTween2.transform.localScale = Vector3.one;
		m_StartButtonTween.Init();
		m_AdvancedButtonTween.Init();
	}

	private void StartLogoTween()
	{
		m_LogoTween1.PlayTween("Show");
		m_LogoTween1.GetComponent<iTweenEvent>().Play();
		// Logo 2 is forced to its shown state, then tweened to hidden, while logo 1 tweens in;
		// both also run their iTweenEvent.
		m_LogoTween2.Set("Show");
		m_LogoTween2.PlayTween("Hide");
		m_LogoTween2.GetComponent<iTweenEvent>().Play();
	}

	private void StartButtonTween(float delay = 0f)
	{
		// Called through Invoke by method name, so renaming StartButtonTweenImpl breaks the call
		// without a compile error.
		Invoke("StartButtonTweenImpl", delay);
	}

	private void StartButtonTweenImpl()
	{
		m_StartButtonTween.PlayTween("Show");
		if (m_AdvancedButtonTween.gameObject.activeInHierarchy) {
			m_AdvancedButtonTween.PlayTween("Show");
		}
	}

	private void SetBackgroundSetting(OrientationManager.Orientation orientation)
	{
		// Does nothing when not playing, for example in the editor.
		if (!Application.isPlaying) return;

		var background = GameObject.Find("GUIBGManager/Background");

		if (background == null)
		{
			Debug.LogError("GUIBGManager/Background is not found");
			return;
		}

		BackgroundSetting setting = GetBackgroundSetting(orientation);
		// Offset replaces x and y but keeps the current z; scale z is fixed at 1.
		background.transform.localPosition = new Vector3(setting.offset.x, setting.offset.y, background.transform.localPosition.z);
		background.transform.localScale = new Vector3(setting.scale.x, setting.scale.y, 1f);
	}

	/// <summary>
	/// Returns the first entry whose orientation matches, or null when none does.
	/// </summary>
	private BackgroundSetting GetBackgroundSetting(OrientationManager.Orientation orientation)
	{
		foreach (var setting in backgroundSettings)
		{
			if (setting.orientation == orientation) return setting;
		}

		return null;
	}
}
