/*
 * Plays a scripted conversation screen from a TalkEventParam asset and then hands off to another
 * menu. LoadAPIData picks the asset, loading low event numbers from Resources and others from an
 * asset bundle. LoadCharacterData then starts the portrait, background and BGM loads, bumping
 * m_ConnectCount per request while callbacks bump the success or failed counters. OnLoadedData
 * builds the portrait materials and shows the first step. After that, each tap sets m_Trigger,
 * OnUpdateSub calls UpdateEvent, and either the current page's closing action runs or DoNextEvent
 * advances m_CurrentEventProgress. IsWait blocks taps while text types, backgrounds change or
 * sub-menus are open, and passing the last event switches on NextMenu.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

public class Menu_Talk : EX2D_GUIController
{
	/// <summary>
	/// Holds a locator Transform; m_CharacterPosition's locator becomes the parent of whichever
	/// portrait EventTalk shows.
	/// </summary>
	[System.Serializable]
	public class EventModel
	{
		public int m_Id;
		public Transform m_Locator;
	}

	/// <summary>
	/// Destination once the last event has played; DoNextEvent has branches only for HOME, LOGIN
	/// and BATTLE.
	/// </summary>
	public enum NEXT_MENU
	{
		HOME = 0,
		LOGIN,
		QUEST,
		BATTLE,
		MAX_NUM,
	}

	const int PACKAGING_TEXTURE_NUM = 1;

	// AssetBundleの組み込まれている数
	const int BUILTIN_EVENT_NUM = 20;

	public const float TEXTWIDTH = 320f;
	public const float TEXTHIGHT = 150f;

	/// <summary>
	/// Picks the asset named "TalkEvent" plus the number padded to four digits, e.g. 7 gives
	/// "TalkEvent0007"; 0 makes OnLoadedData return to LOGIN.
	/// </summary>
	[SerializeField] int m_TalkEventNo;
	[SerializeField] int m_AssetBundleVersion;
	/// <summary>
	/// A nonzero value forces a Resources load, but IsFourceResource ignores it on the production
	/// host.
	/// </summary>
	[SerializeField] int m_IsFourceResourceLoad;

	/// <summary>
	/// True while a FADE_IN or FADE_OUT closing tween for the current page runs;
	/// CheckAndDoEndTalkEvent then reports busy so taps cannot advance, and the tween's completion
	/// clears it.
	/// </summary>
	bool m_IsDoingEndEvent;

	/// <summary>
	/// Set once progress passes the end of EventArray; UpdateEvent, ForceFinish and the background
	/// and download callbacks check it so the finish branch runs once.
	/// </summary>
	bool m_IsFinished;

	public string m_CurrentText;
	public OnTyped onTyped;

	public int m_CurrentPage;
	public int m_CurrentEvent;
	public bool m_IsLogin;

	[SerializeField] Material m_SourceMaterial;

	/// <summary>
	/// Shared wait flag behind IsWait; touch handlers and OnUpdateSub ignore input while it is set.
	/// </summary>
	bool m_IsWait = false;

	/// <summary>
	/// A tap counts only if both its begin and end arrive outside a wait; m_Trigger is consumed by
	/// the next OnUpdateSub.
	/// </summary>
	bool m_TouchBegan;
	bool m_Trigger;

	[SerializeField] TalkEventParam m_EventParam;

	/// <summary>
	/// One instantiated quad per header character, indexed by CharacterId.
	/// </summary>
	GameObject[] m_EventCharacter;
	[SerializeField] GameObject m_EventCharacterPrefabs;
	[SerializeField] GameObject m_MessageWindow;

	[SerializeField] SpeechText m_SpeechText;
	[SerializeField] TextMesh m_CharacterName;
	[SerializeField] exSpriteColorTween m_ButtonSkipTween;

	NEXT_MENU m_Nextmenu = NEXT_MENU.HOME;

	[SerializeField] GameObject m_Mask;
	[SerializeField] GameObject m_BlackMask;

	private void BackgroundDownload()
	{
		// Same bundle check EventDownload uses, but with false as the second argument and a
		// completion that only logs.
		Singleton<LoginManager>.I.CheckAndDownloadAssetBundle( () => { Debug.Log( "[Menu_Talk] Complete AssetBundles initial DL" ); }, false );
	}

	/// <summary>
	/// True only when the force flag is nonzero and the HTTP singleton is missing or not set to the
	/// production host.
	/// </summary>
	bool IsFourceResource
	{
		get
		{
			if( Singleton<HTTP>.I != null &&
				Singleton<HTTP>.I.HttpHostType == HTTP_HOST.PRODUCTION )
			{
				return false;
			}

			return m_IsFourceResourceLoad != 0;
		}
	}

	/// <summary>
	/// Expects at least two values (event number, bundle version); a third, when present, is the
	/// force-resource flag, otherwise it defaults to 0.
	/// </summary>
	public override void SetExtendValue( int[] values ) 
	{
		m_TalkEventNo = values[0];
		m_AssetBundleVersion = values[1];
		m_IsFourceResourceLoad = (values.Length < 3) ? 0 : values[2];
	}

	/// <summary>
	/// Sizes both arrays to the header's character count and instantiates one portrait per
	/// character under this transform. It requests a texture for each non-empty path, counting one
	/// connection per request.
	/// </summary>
	void LoadCharacterData()
	{
		m_EventCharacter = new GameObject[m_EventParam.Header.Characters.Count];
		m_TextureList = new Texture2D[m_EventParam.Header.Characters.Count];

		Transform trans = transform;
		for(int i = 0;i < m_EventParam.Header.Characters.Count;i++)
		{
			m_EventCharacter[i] = Instantiate(m_EventCharacterPrefabs) as GameObject;
			m_EventCharacter[i].transform.parent = trans;
			m_EventCharacter[i].transform.ClearLocal();
			
			string texturePath = m_EventParam.Header.Characters[i].TexturePath;
			
			if (string.IsNullOrEmpty(texturePath) == true)
			{
				continue;
			}

			if (m_TextureList[i] != null)
			{
				continue;
			}

			m_ConnectCount++;
			Singleton<GUIManager>.I.DispConnecting(true, true, LayerMaskDef.GUI);
			Singleton<HTTPRequest2>.I.LoadImage( texturePath, 
								 (texture, path) => 
								 { 
								 	m_LoadSuccessCount++;
								 	Singleton<GUIManager>.I.DispConnecting(false, false, LayerMaskDef.Default);
	
								 	// The callback gets only the path, so it fills the first slot
								 	// whose path matches and that is still empty. Example:
								 	// characters 0 and 2 share a path; the first reply fills slot
								 	// 0 and the second fills slot 2.
								 	for(int j = 0;j < m_EventParam.Header.Characters.Count;j++)
									{		
										if (string.IsNullOrEmpty(m_EventParam.Header.Characters[j].TexturePath) == true)
										{
											continue;
										}
										if (m_TextureList[j] != null)
										{
											continue;
										}
				
										if( m_EventParam.Header.Characters[j].TexturePath == path )
										{
											texture.wrapMode = TextureWrapMode.Clamp;
											m_TextureList[j] = texture;
											break;
										}
									}
										
								 },
								 (www) =>
								 {
								 	Singleton<GUIManager>.I.DispConnecting(false, false, LayerMaskDef.Default);
								 	// A failed portrait download raises a timeout error instead of
								 	// counting toward m_LoadFailedCount.
								 	LoadingErrorOccured(HTTPRequest2.CreateClientErrorResponse<ResponseModel>(ErrorCode.ERR_ASSET_DOWNLOAD_CONNECTION_TIMEOUT, Message.Client_error_msg.ERR_CONNECTION_TIMEOUT));
								 }, 0f, false ); //画像読み込み
		}
		LoadSound();	// 楽曲の状態はAssetBundleのチェックに依存していないので、ここで呼んで良い。
		
		// Prefetches only backgrounds whose path contains "talk/" and is not already in
		// ImageCache. Any failure bumps m_LoadFailedCount, which makes OnUpdateSub ignore taps
		// from then on.
		for( int i = 0; i < m_EventParam.CommonEventArray.Count; ++i )
		{
			string bg_path = m_EventParam.CommonEventArray[i].Bg;
			if( string.IsNullOrEmpty( bg_path ) == false &&
				bg_path.Contains( "talk/" ) &&
				!ImageCache.URLisCached( bg_path ))
			{
				// キャッシュに存在しない場合は非同期ダウンロード
				m_ConnectCount++;
				Singleton<HTTPRequest2>.I.LoadImage(
					bg_path,
					( texture, name ) => { m_LoadSuccessCount++; },
					( www ) => { m_LoadFailedCount++; },
					0f, false );
			}
		}
	}

	/// <summary>
	/// Clears the scene settings model and returns to the title through ReturnTitle.
	/// </summary>
	protected override bool OnLoadDataFailed()
	{
		Singleton<SceneManager>.I.ClearSceneSettingModel();
		ReturnTitle(null);
		return true;
	}

	protected override void OnLoadedData()
	{
		// Falls back to a fixed background when there are no common events or the first Bg is
		// null; an empty string is kept as is.
		if( m_EventParam.CommonEventArray.Count == 0 ||
			m_EventParam.CommonEventArray[0].Bg == null )
		{
			m_CurrentBg = "bg_party";
		}
		else
		{
			m_CurrentBg = m_EventParam.CommonEventArray[0].Bg;
		}

		Singleton<GUIBgManager>.I.ChangeBGWithNoFade( m_CurrentBg, () =>{});
		
		// if.. 手動で、このシーンが呼ばれたら、戻り先はログインを指定。
		if( m_TalkEventNo == 0 )
		{
			NextMenu = NEXT_MENU.LOGIN;
		}

		Native.TrackPageView(Native.PAGE_TALK, m_TalkEventNo.ToString());

		for( int i = 0; i < m_EventParam.Header.Characters.Count; ++i )
		{
			// Each portrait gets its own material copy, so fading one character's color does not
			// change the others; the texture may be null if no path was given.
			m_EventCharacter[i].renderer.material = new Material(m_SourceMaterial);
			m_EventCharacter[i].renderer.material.mainTexture = m_TextureList[i];
			m_EventCharacter[i].SetLayer(LayerMaskDef.GUI);
			m_EventCharacter[i].gameObject.SetActive(true);
			m_EventCharacter[i].SetActive(false);
	
			
		}
		
		// Kept parallel to m_TextureList: a missing texture records (0,0). EventTalk uses these
		// values as the local scale, so a 512x1024 texture gives localScale (512,1024,1).
		m_TextureSize.Clear();
		foreach(Texture2D texture in m_TextureList)
		{
			if( texture == null )
			{
				m_TextureSize.Add(Vector2.zero);
			}
			else
			{
				m_TextureSize.Add(new Vector2(texture.width, texture.height));
			}
			
		}
		m_ButtonSkipTween.Stop();
		//初めてタップする前まではスキップボタンを見えなくする
		if( CookieManager.HasCookie() == false )
		{
			m_ButtonSkipTween.gameObject.SetActive(false);
		}
		else
		{
			m_ButtonSkipTween.gameObject.SetActive(true);
			m_ButtonSkipTween.Play();
		}

		// ここでローディングTipsをOFFにしないと、もう一度ロード発生時にAPI Error が発生する。
		Singleton<GUIManager>.I.DispLoadingTips( false );

		Singleton<GUIBgManager>.I.FadeIn();

		// With progress still -1, CheckAndDoEndTalkEvent returns false, so DoNextEvent moves to
		// event 0 and shows it.
		UpdateEvent();

		base.OnLoadedData();

	}
	
	/// <summary>
	/// Detaches textures and materials, destroys every portrait and drops the texture references
	/// before UnloadUnusedAssets runs. The loop uses the header count, so m_EventParam must still
	/// be set.
	/// </summary>
	public override void OnClosed()
	{
		if( m_EventCharacter != null )
		{
			for( int i = 0; i < m_EventParam.Header.Characters.Count; ++i )
			{
				m_EventCharacter[i].renderer.material.mainTexture = null;
				m_EventCharacter[i].renderer.material = null;
				Destroy(m_EventCharacter[i]);
				m_EventCharacter[i] = null;
			}
			m_EventCharacter = null;
		}
		
		if (m_TextureList != null)
		{
			for( int i = 0; i < m_TextureList.Length; ++i )
			{
				m_TextureList[i] = null;
			}
		}

		Resources.UnloadUnusedAssets();

		base.OnClosed();
	}

	/// <summary>
	/// Gathers each common event's BGM except ERROR, keeping duplicates, and counts the whole batch
	/// as one connection.
	/// </summary>
	protected void LoadSound()
	{
		List<BGMClips> requestBGMClips = new List<BGMClips>();
		foreach(TalkEventParam.CommonEvent ev in m_EventParam.CommonEventArray)
		{
			if(ev.BGM != BGMClips.ERROR){
				requestBGMClips.Add(ev.BGM);
			}
		}
		
		m_ConnectCount++;
		Singleton<Sounds>.I.PrepareBGM(requestBGMClips, () => 
		{
			m_LoadSuccessCount++;
		});	//楽曲を事前にロード
	}

	/// <summary>
	/// Also runs again when ResetButton reopens this menu, so earlier portraits and textures are
	/// destroyed before the new load.
	/// </summary>
	protected override void LoadAPIData()
	{
		m_SpeechText.TargetObject = this.gameObject;
		IsWait = false;
		m_IsFinished = false;

		m_CurrentEventProgress = -1;	// 初回実行時はタップを取らないようにするため

		// キャッシュクリア時にminiテクスチャに切り替わらないように明示的に削除
		if( m_EventCharacter != null )
		{
			foreach( var chara in m_EventCharacter )
			{
				if( chara != null )
				{
					Destroy( chara );
				}
			}
			m_EventCharacter = null;
		}
		if( m_TextureList != null )
		{
			foreach( var texture in m_TextureList )
			{
				if( texture != null )
				{
					Destroy( texture );
				}
			}
			m_TextureList = null;
		}

		// Example: event 5 loads "Data/TalkEvent/TalkEvent0005" from Resources; event 25 loads the
		// bundle "TalkEvent0025" at m_AssetBundleVersion unless resources are forced. Either way
		// LoadCharacterData runs only once the parameters exist.
		if(m_TalkEventNo < BUILTIN_EVENT_NUM || IsFourceResource){
			m_EventParam = Resources.Load("Data/TalkEvent/TalkEvent" + m_TalkEventNo.ToString("D4"), typeof(TalkEventParam)) as TalkEventParam;
			LoadCharacterData();
		}else{
			List<LoadCommand> loadCommands = new List<LoadCommand>();
			var url = "TalkEvent" + m_TalkEventNo.ToString("D4");
			loadCommands.Add(new LoadCommand(url, m_AssetBundleVersion, false));
			m_ConnectCount++;
			Singleton<ResourceManager>.I.Load(
				loadCommands,
				(holders) => {
					// A missing holder map, entry or resource raises a timeout error; otherwise
					// the bundle counts one success.
					if(holders == null ||
					   holders[url] == null ||
					   holders[url].Resource == null)
					{
						LoadingErrorOccured(HTTPRequest2.CreateClientErrorResponse<ResponseModel>(ErrorCode.ERR_ASSET_DOWNLOAD_CONNECTION_TIMEOUT, Message.Client_error_msg.ERR_CONNECTION_TIMEOUT));
					}
					else
					{
						m_LoadSuccessCount++;
						m_EventParam = holders[url].Resource as TalkEventParam;
						LoadCharacterData();
					}
				});
		}

		// ReplaceTag uses m_MyModel for <USERNAME>; it is fetched from the local cache only when a
		// cookie exists.
		m_MyModel = null;
		if( CookieManager.HasCookie() )
		{
			m_ConnectCount++;
			Singleton<LocalCacheManager>.I.My.get(
				new LocalCacheOneCallback<UserMyModel>(model =>
				{
					m_LoadSuccessCount++;
					m_MyModel = model.my;
				}));
		}
	}

	protected override void PlayOpenAnimation(string animationName)
	{
		base.PlayOpenAnimation(animationName);
		EX2D_GUITransition.ExecAnimation(gameObject, animationName);

		// Also slides the message window up from below the screen.
		WindowOpenAnimation();
	}

	protected override void PlayCloseAnimation(string animationName)
	{
		base.PlayCloseAnimation(animationName);
		EX2D_GUITransition.ExecAnimation(gameObject, animationName);

		WindowCloseAnimation();
	}

	/// <summary>
	/// Stops handling taps after any background prefetch failure or while waiting. The click sound
	/// plays only if the step just taken did not finish the talk.
	/// </summary>
	protected override void OnUpdateSub()
	{
		if( m_LoadFailedCount > 0 )
		{
			return;
		}
		if(IsWait)
		{
			return;
		}
		if(m_Trigger)
		{
			UpdateEvent();
			if(!m_IsFinished )
			{
				Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.Click, 1f, 1f);
			}
			m_Trigger = false;
		}
	}

	/// <summary>
	/// Refusing the touch start while waiting means a tap that began during a wait is not counted
	/// when it ends.
	/// </summary>
	protected override bool OnTouchBegan(Vector3 inputPosition)
	{
		if(IsWait)
		{
			m_TouchBegan = false;
			return false;
		}

		m_TouchBegan = true;

		return base.OnTouchBegan(inputPosition);
	}

	protected override bool OnTouchEnded(Vector3 inputPosition)
	{
		if(IsWait)
		{
			m_Trigger = false;
			return false;
		}

		if(m_TouchBegan)
		{
			m_Trigger = true;
			m_TouchBegan = false;
		}

		return base.OnTouchEnded(inputPosition);
	}

	/// <summary>
	/// ResetButton closes this menu and reopens it, replaying the talk from the first event;
	/// ButtonSkip jumps to the end.
	/// </summary>
	public override void OnButtonPressed (EX2D_Button iButton)
	{
		switch(iButton.name)
		{
			case "ResetButton":
				Close("None");
				GUIManager.GetMenu<Menu_Talk>().Open("None");
				break;
			case "ButtonSkip":
				ForceFinish();
				break;
		}
	}

	/// <summary>
	/// If the current page starts a closing animation, input waits and that animation's completion
	/// advances; otherwise it advances at once.
	/// </summary>
	private void UpdateEvent()
	{
		if (m_IsFinished)
		{
			return;
		}

		// 終了事前アクションの処理
		if (CheckAndDoEndTalkEvent())
		{
			IsWait = true;
			return;
		}

		DoNextEvent();
	}

	/// <summary>
	/// Plays the current common event's StartSE, so progress must be within CommonEventArray. FLASH
	/// fades the mask to white in 0.1s and back to clear in 0.25s. Every path returns false, so the
	/// caller advances right away.
	/// </summary>
	private bool CheckAndDoCommonActionEvent(TALK_CHARACTER_ACT act)
	{
		TalkEventParam.CommonEvent common_event = m_EventParam.CommonEventArray[m_CurrentEventProgress];
		if( string.IsNullOrEmpty( common_event.StartSE ) == false &&
			common_event.StartSE != TalkEventParam.CommonEvent.ERROR_SOUND_KEY )
		{
			Singleton<Sounds>.I.PlayUISE( Singleton<Sounds>.I.UISE.GetSEPath( common_event.StartSE ), 1f, 1f );
		}

		switch (act)
		{
			case TALK_CHARACTER_ACT.FLASH:

				iTween.ValueTo(gameObject, iTween.Hash(
				"from", new Color(1f, 1f, 1f, 0f),
				"to", Color.white,
				"time", 0.1f,
				"onupdate", (System.Action<Color>)((c) =>
				{
					m_Mask.renderer.material.color = c;
				}),
				"oncomplete", (System.Action)(() =>
				{
					iTween.ValueTo(gameObject, iTween.Hash(
					"from", Color.white,
					"to", new Color(1f, 1f, 1f, 0f),
					"time", 0.25f,
					"onupdate", (System.Action<Color>)((c) =>
					{
						m_Mask.renderer.material.color = c;
					}),
					"oncomplete", (System.Action)(() =>
					{
						// 何もしない
					})
					));
				})));
				return false;
		}

		return false;
	}

	/// <summary>
	/// Returns true when the page's ChangePageAct started a fade that will call DoNextEvent itself.
	/// The tween callbacks compare the captured progress with the current one, so a skip or advance
	/// that happened meanwhile is not followed by a second advance.
	/// </summary>
	private bool CheckAndDoEndTalkEvent()
	{
		if (m_IsDoingEndEvent) return true;

		bool ret = false;
		if(m_CurrentEventProgress < 0)
		{
			return ret;
		}
		// 終了前の事前アクション
		if( m_CurrentEventProgress < m_EventParam.CommonEventArray.Count )
		{
			TalkEventParam.CommonEvent common_event = m_EventParam.CommonEventArray[m_CurrentEventProgress];
			if( string.IsNullOrEmpty( common_event.EndSE ) == false &&
				common_event.EndSE != TalkEventParam.CommonEvent.ERROR_SOUND_KEY )
			{
				Singleton<Sounds>.I.PlayUISE( Singleton<Sounds>.I.UISE.GetSEPath( common_event.EndSE ), 1f, 1f );
			}
		}

		// Progress is below EventArray's count here, because reaching the end sets m_IsFinished
		// and UpdateEvent stops before this point.
		var item = m_EventParam.EventArray[m_CurrentEventProgress];
		var ch = item.Talk.Character;
		int talking_event_progress = m_CurrentEventProgress;
		switch (item.Type)
		{
			case TalkEventParam.TalkEvent.EVENT_TYPE.TALK:
				if (ch.CharacterId == -1)
				{
					// 非表示状態にしておく
					m_CharacterName.text = string.Empty;

					foreach(var character in m_EventCharacter)
					{
						character.SetActive(false);
					}

					ret = CheckAndDoCommonActionEvent(item.Talk.Character.ChangePageAct);
				}
				else
				{

					int id = item.Talk.Character.CharacterId;
					switch (item.Talk.Character.ChangePageAct)
					{
						case TALK_CHARACTER_ACT.FADE_IN:
							// An id at or beyond the loaded portrait count shows no portrait (see
							// EventTalk), so there is none to fade and the page ends at once.
							if (id >= m_EventCharacter.Count()) break;
				
							m_IsDoingEndEvent = true;
							ret = true;
							m_EventCharacter[id].renderer.material.color = new Color(1f, 1f, 1f, 0f);
							iTween.ColorTo(m_EventCharacter[id], iTween.Hash(
								"color", Color.white,
								"time", 0.3f,
								"oncomplete", (System.Action)(() => {
									if (talking_event_progress == m_CurrentEventProgress)
									{
										m_IsDoingEndEvent = false;
										DoNextEvent();
									}
								})
							));
							break;
						case TALK_CHARACTER_ACT.FADE_OUT:
							if (id >= m_EventCharacter.Count()) break;
							m_IsDoingEndEvent = true;
							ret = true;
							m_EventCharacter[id].renderer.material.color = Color.white;
							iTween.ColorTo(m_EventCharacter[id], iTween.Hash(
								"color", new Color(1f, 1f, 1f, 0f),
								"time", 0.3f,
								"oncomplete", (System.Action)(() => {
									if (talking_event_progress == m_CurrentEventProgress)
									{
										m_IsDoingEndEvent = false;
										DoNextEvent();
									}
								})
							));
							break;

						// ret stays false, so UpdateEvent advances immediately and progress
						// changes; the oncomplete check then fails and does not advance a second
						// time.
						case TALK_CHARACTER_ACT.BLACK_MASK_START:
							iTween.ValueTo(gameObject, iTween.Hash(
							"from", new Color(0f, 0f, 0f, 0.0f),
							"to", new Color(0f, 0f, 0f, 0.6f),
							"time", 0.3f,
							"onupdate", (System.Action<Color>)((c) =>
							{
								m_BlackMask.renderer.material.color = c;
							}),
							"oncomplete", (System.Action)(() => {
								if (talking_event_progress == m_CurrentEventProgress)
								{
									m_IsDoingEndEvent = false;
									DoNextEvent();
								}
							})
							));
							break;

						case TALK_CHARACTER_ACT.BLACK_MASK_END:
							iTween.ValueTo(gameObject, iTween.Hash(
							"from", new Color(0f, 0f, 0f, 0.6f),
							"to", new Color(0f, 0f, 0f, 0.0f),
							"time", 0.3f,
							"onupdate", (System.Action<Color>)((c) =>
							{
								m_BlackMask.renderer.material.color = c;
							}),
							"oncomplete", (System.Action)(() => {
								if (talking_event_progress == m_CurrentEventProgress)
								{
									m_IsDoingEndEvent = false;
									DoNextEvent();
								}
							})
							));
							break;

						default:
							// Restores full opacity when the portrait exists, in case a FADE_OUT
							// opening left it clear.
							if (id < m_EventCharacter.Count()) m_EventCharacter[id].renderer.material.color = Color.white;
							ret = CheckAndDoCommonActionEvent(item.Talk.Character.ChangePageAct);
							break;
					}
				}
				break;
		}

		return ret;

	}
	
	/// <summary>
	/// Example: with 3 events, progress 2 becomes 3 and the finish branch runs. Otherwise a
	/// differing background is changed first, with DoEvent deferred to its callback.
	/// </summary>
	private void DoNextEvent()
	{
		m_CurrentEventProgress++;

		if (m_EventParam.EventArray.Count <= m_CurrentEventProgress)
		{
			m_IsFinished = true;
			if( Singleton<SceneManager>.I.SceneSettingModel != null )
			{
				Singleton<SceneManager>.I.SceneSettingModel.NextPanel = SCENE_PANEL_NAME.NON;
			}

			// HOME transitions to Menu_Home and sets its opened hook. LOGIN fades out and logs in,
			// then opens home on OK or goes to Menu_Opening on any other code. BATTLE fades the
			// BGM and loads the battle scene.
			switch (NextMenu)
			{
				case NEXT_MENU.HOME:
					// 背景処理
					Singleton<GUIBgManager>.I.Transition(this, GUIManager.GetMenu<Menu_Home>(),
					() =>
					{
						GUIManager.GetMenu<Menu_Home>().OnOpenedExt = () =>
						{
							Singleton<GUIBgManager>.I.ChangeBGWithNoFade("bg_02", () =>
							{
								Menu_Face menuFace = GUIManager.GetMenu<Menu_Face>();
								if (menuFace != null) menuFace.OpenPanel("None", true);
								Singleton<Sounds>.I.PlayBGM( BGMClips.BGM_Menu_DL );
								Singleton<GUIBgManager>.I.FadeIn();
							});
						};
						GUIManager.GetMenu<Menu_Model>().OpenPanel("None", true);
					},
					() =>
					{
						// 前のメニューのビヘイビア設定
					}
					// 次の背景
					, "bg_02"
					);
					break;
				case NEXT_MENU.LOGIN:
					Singleton<GUIBgManager>.I.FadeOut(() =>
					{
						Singleton<LoginManager>.I.Login(
							(errorCode) =>
							{
								switch(errorCode)
								{
									case ErrorCode.OK:
										{
											this.ClosePanel("None");
											GUIManager.GetMenu<Menu_Model>().OpenPanel("None", false);

											// 背景処理
											Singleton<GUIBgManager>.I.ChangeBGWithNoFade("bg_02", () =>
											{
												Menu_Face menuFace = GUIManager.GetMenu<Menu_Face>();
												if (menuFace != null) menuFace.OpenPanel("None", true);

												// ホーム画面を直接開く
												Menu_Home menuHome = GUIManager.GetMenu<Menu_Home>();
												menuHome.OnOpenedExt = () =>
												{
													Singleton<Sounds>.I.PlayBGM(BGMClips.BGM_Menu_DL);
													Singleton<GUIBgManager>.I.FadeIn();
												};
												menuHome.OpenPanel("None", true);
											});
										}
										break;

									default:
										Singleton<GUIBgManager>.I.Transition(
											this, 
											GUIManager.GetMenu<Menu_Opening>()
										);
									break;
								}

							}
						);
					});
				break;
				case NEXT_MENU.BATTLE:
					Singleton<Sounds>.I.FadeOutBGM(0.5f, null, true);

					Singleton<GUIBgManager>.I.FadeOut(() =>
					{
						Singleton<GUIManager>.I.DispLoadingTips(true, "GO_QUEST");
						Singleton<Sounds>.I.UnloadUIBGM();
						Singleton<SceneManager>.I.Load(SceneManager.Scene.Battle);
					});
				break;
			}
			return;
		}

		// CommonEventArray may be shorter than EventArray; events past its end keep the current
		// background and BGM.
		if (m_CurrentEventProgress < m_EventParam.CommonEventArray.Count)
		{
			TalkEventParam.CommonEvent common_event = m_EventParam.CommonEventArray[m_CurrentEventProgress];
			if( string.IsNullOrEmpty( common_event.Bg ) == false &&
				m_CurrentBg != common_event.Bg )
			{
				m_IsWait = true;
				m_CurrentBg = common_event.Bg;

				Singleton<GUIBgManager>.I.ChangeBg( common_event.Bg, () => 
				{ 
					m_IsWait = false;
					// A skip during the background change has already finished the talk, so the
					// deferred event is dropped.
					if (!m_IsFinished)
					{
						DoEvent();
					}
				} );
				return;
			}
		}

		DoEvent();
	}

	/// <summary>
	/// Setting progress to the count makes DoNextEvent's increment land past the end. Example: 10
	/// events gives progress 11, which takes the finish branch.
	/// </summary>
	private void ForceFinish()
	{
		if (m_IsFinished)
		{
			return;
		}
		m_CurrentEventProgress = m_EventParam.EventArray.Count;
		DoNextEvent();
	}

	private void ChangeBGM()
	{
		if(m_EventParam.CommonEventArray.Count <= m_CurrentEventProgress)
		{
			return;
		}

		TalkEventParam.CommonEvent common_event = m_EventParam.CommonEventArray[m_CurrentEventProgress];
		BGMClips bgm = common_event.BGM;


		if( bgm != BGMClips.ERROR )
		{
            Singleton<Sounds>.I.PlayBGM(common_event.BGM);
		}
	}

	/// <summary>
	/// Event types without a case here do nothing and leave IsWait unchanged, so the next tap
	/// advances.
	/// </summary>
	private void DoEvent()
	{
		ChangeBGM();

		var item = m_EventParam.EventArray[m_CurrentEventProgress];

		switch (item.Type)
		{
			case TalkEventParam.TalkEvent.EVENT_TYPE.ITEM:
				EventItemGet();
				break;
			case TalkEventParam.TalkEvent.EVENT_TYPE.REGISTER_USER:
				EventRegisterUser();
				break;
			case TalkEventParam.TalkEvent.EVENT_TYPE.WEAPON_SELECT:
				EventWeaponSelect();
				break;
			case TalkEventParam.TalkEvent.EVENT_TYPE.TALK:
				EventTalk();
				break;
			case TalkEventParam.TalkEvent.EVENT_TYPE.CHARA_MAKE:
				EventCharaMake();
				break;
			case TalkEventParam.TalkEvent.EVENT_TYPE.SOUND_DL:
				EventDownload();
				break;
		}
	}

	/// <summary>
	/// Hides every portrait, then shows the one for CharacterId at the locator, scaled to its
	/// texture size, and applies the opening act. IsWait stays set until SpeechText finishes typing
	/// the wrapped, decoded message.
	/// </summary>
	private void EventTalk()
	{
		if( m_SpeechText != null )
		{
            var item = m_EventParam.EventArray[m_CurrentEventProgress];
            var ch = item.Talk.Character;
            if(ch.CharacterId == -1)
			{
				// 非表示状態にしておく
				m_CharacterName.text = string.Empty;

				foreach(var character in m_EventCharacter)
				{
					character.SetActive(false);
				}
			}
			else
			{
				// 他のキャラを非表示にする
				foreach(var character in m_EventCharacter)
				{
					character.SetActive(false);
				}

				int id = ch.CharacterId;
				if (id < m_EventCharacter.Count())	// District_15 ガード MR中はtalk_char001.pngの分だけしかload できない
				{
					m_EventCharacter[id].transform.parent = m_CharacterPosition.m_Locator;
					m_EventCharacter[id].transform.ClearLocal();
					m_EventCharacter[id].SetActive(true);
					m_EventCharacter[id].transform.localScale = new Vector3(m_TextureSize[id].x, m_TextureSize[id].y, 1);
					m_EventCharacter[id].renderer.material.color = Color.white; // 再生成時の対応

					switch (item.Talk.Character.OpeningAct)
					{
						case TALK_CHARACTER_ACT.FADE_IN:
							m_EventCharacter[id].renderer.material.color = new Color(1f, 1f, 1f, 0f);
							iTween.ColorTo(m_EventCharacter[id], Color.white, 0.3f);
							break;
						case TALK_CHARACTER_ACT.FADE_OUT:
							m_EventCharacter[id].renderer.material.color = Color.white;
							iTween.ColorTo(m_EventCharacter[id], new Color(1f, 1f, 1f, 0f), 0.3f);
							break;

						case TALK_CHARACTER_ACT.BLACK_MASK_START:
							iTween.ValueTo(gameObject, iTween.Hash(
							"from", new Color(0f, 0f, 0f, 0.0f),
							"to", new Color(0f, 0f, 0f, 0.6f),
							"time", 0.3f,
							"onupdate", (System.Action<Color>)((c) =>
							{
								m_BlackMask.renderer.material.color = c;
							})
							));
							break;

						case TALK_CHARACTER_ACT.BLACK_MASK_END:
							iTween.ValueTo(gameObject, iTween.Hash(
							"from", new Color(0f, 0f, 0f, 0.6f),
							"to", new Color(0f, 0f, 0f, 0.0f),
							"time", 0.3f,
							"onupdate", (System.Action<Color>)((c) =>
							{
								m_BlackMask.renderer.material.color = c;
							})
							));
							break;
					}

					// The name comes from TalkingCharacterId, which may differ from the displayed
					// CharacterId; an id past the header leaves the previous name.
					if(item.Talk.TalkingCharacterId < m_EventParam.Header.Characters.Count)
					{
						m_CharacterName.text = m_EventParam.Header.Characters[item.Talk.TalkingCharacterId].Name;
					}
				}
			}
			m_MessageWindow.gameObject.SetActive(true);
			IsWait = true;

			TextWordWrapper wordWrapper = m_SpeechText.GetComponent<TextWordWrapper>();
			string msg = wordWrapper.WrapText(GameString.DecodeString(item.Talk.Message));
			m_SpeechText.SetText(msg, () => { IsWait = false; }, null, true);
		}
	}

	/// <summary>
	/// Example: "Hi&lt;BR&gt;&lt;USERNAME&gt;" becomes "Hi", a newline and the user's name; without
	/// a loaded model the name is replaced by an ellipsis.
	/// </summary>
	private string ReplaceTag(string msg)
	{
		if( string.IsNullOrEmpty(msg) == false )
		{
			msg = msg.Replace("<USERNAME>", m_MyModel == null ? "……" : m_MyModel.name);
			msg = msg.Replace("<BR>", "\n");	// 改行
			msg = msg.Replace("<CM>", ",");	// コンマ
		}
		
		return msg;
	}
	
	/// <summary>
	/// Acts only when the scene settings say the talk event panel is displayed; otherwise it
	/// returns without waiting, so the next tap moves on.
	/// </summary>
	private void EventItemGet()
	{
		if(Singleton<SceneManager>.I == null){
			return;
		}
		if(Singleton<SceneManager>.I.SceneSettingModel.DispPanel != DISP_PANEL_TYPE.TALK_EVENT)
		{
			return;
		}

		IsWait = true;
		Menu_GiftItem gift_item = GUIManager.GetMenu<Menu_GiftItem>();

		if(gift_item != null)
		{
		gift_item.OpenPanel( Menu_GiftItem.TYPE.TALK_EVENT_GIFT, () => 
		{
				IsWait = false;
				UpdateEvent();
			} );
		}
	}

	/// <summary>
	/// Hides the message window while registration is open. Completion opens a dialog whose
	/// callback resumes through OnResisterUserCompleted; failure resets progress to 0.
	/// </summary>
	private void EventRegisterUser()
	{
		Menu_Registration registration = GUIManager.GetMenu<Menu_Registration>();
		if( registration != null )
		{
			m_MessageWindow.SetActive( false );
			registration.OpenPanelRegist( "None", false );

			registration.OnComplete = () => 
			{ 
				Menu_GooglePlayGamesDialog dialog = GUIManager.GetMenu<Menu_GooglePlayGamesDialog>();
				dialog.OpenGoogleGameServiceDialog( OnResisterUserCompleted );
				Native.TrackPageView(Native.PAGE_TUT, "GoogleLogin");
			};
			registration.OnFailed = () => 
			{
				m_CurrentEventProgress = 0;
			};
			IsWait = true;
		}
	}

	private void OnResisterUserCompleted()
	{
		m_MessageWindow.SetActive(true);

		IsWait = false;
		UpdateEvent();

		m_ButtonSkipTween.gameObject.SetActive(true);
		m_ButtonSkipTween.Play();
	}

	/// <summary>
	/// Waits until the weapon selection's OnComplete, which restores the window and advances
	/// through UpdateEvent.
	/// </summary>
	private void EventWeaponSelect()
	{
		Menu_InitialWeaponSelect weaponSelect = GUIManager.GetMenu<Menu_InitialWeaponSelect>();
		if( weaponSelect != null )
		{
			m_MessageWindow.SetActive( false );
			weaponSelect.OpenPanel( "None", false );
			weaponSelect.OnComplete = () => 
			{ 
				m_MessageWindow.SetActive(true);
				IsWait = false;
				UpdateEvent();
			};
			IsWait = true;
		}
	}

	/// <summary>
	/// Same wait and resume pattern as weapon selection, using the character-select menu.
	/// </summary>
	private void EventCharaMake()
	{
		Menu_InitializeCharaSelect menu = GUIManager.GetMenu<Menu_InitializeCharaSelect>();
		if( menu != null )
		{
			m_MessageWindow.SetActive( false );
			menu.OpenPanel( "None", false );
			menu.OnComplete = () => 
			{ 
				m_MessageWindow.SetActive(true);
				IsWait = false;
				UpdateEvent();
			};
			IsWait = true;
		}
	}


	/// <summary>
	/// Its completion calls DoNextEvent directly, so no closing action runs for the download page.
	/// </summary>
	private void EventDownload()
	{
		m_IsWait = true;
		m_MessageWindow.SetActive(false);
		Singleton<LoginManager>.I.CheckAndDownloadAssetBundle(() =>
		{
			m_IsWait = false;
			if (!m_IsFinished)
			{
				DoNextEvent();
			}
		}, true);
	}

	/// <summary>
	/// Parents the object to position and places it 700 units along local z with the given scale
	/// and world rotation.
	/// </summary>
	public void SetCharacter(GameObject obj, GameObject position, Vector3 scale, Vector3 lotate)
	{
		obj.transform.parent = position.transform;
		obj.transform.localPosition = new Vector3(0f, 0f, 700f);
		obj.transform.localScale = scale;
		obj.transform.eulerAngles = lotate;
	}

	private void SetCharaObject(GameObject obj, GameObject position)
	{
		obj.transform.parent = position.transform;
	}

	/// <summary>
	/// Records the window's current y, moves it to -Screen.height, then tweens it back over 1s
	/// while ignoring the time scale.
	/// </summary>
	private void WindowOpenAnimation()
	{
		float py;
		Transform trans;
		
		py = m_MessageWindow.transform.position.y;
		trans = m_MessageWindow.transform;
		trans.position = new Vector3( trans.position.x, -Screen.height, trans.position.z );
		iTween.MoveTo( m_MessageWindow, iTween.Hash(  "ignoretimescale", true, "position", new Vector3( trans.position.x, py, trans.position.z ), "time", 1f, "delay", 0f, "easetype", iTween.EaseType.easeInOutQuart ) );
	}

	private void WindowCloseAnimation()
	{
		Transform trans = m_MessageWindow.transform;
		iTween.MoveTo( m_MessageWindow, iTween.Hash( "ignoretimescale", true, "position", new Vector3( trans.position.x, -Screen.height, trans.position.z ), "time", 1f, "delay", 0f, "easetype", iTween.EaseType.easeInOutQuart ) );
	}

	/// <summary>
	/// Tweens the object to uniform scale 170 over 0.2s; the inactive version uses 130.
	/// </summary>
	private void CharaActiveAnimation(GameObject obj)
	{
		Vector3 toScale = new Vector3( 170f, 170f, 170f );
		iTween.ScaleTo( obj, iTween.Hash( "scale", toScale, "easetype", iTween.EaseType.easeOutBack, "time", 0.2f ) );
	}

	private void CharaInActiveAnimation(GameObject obj)
	{
		Vector3 toScale = new Vector3( 130f, 130f, 130f );
		iTween.ScaleTo( obj, iTween.Hash( "scale", toScale, "easetype", iTween.EaseType.easeOutBack, "time", 0.2f ) );
	}

	/// <summary>
	/// Empty override, so escape input does nothing on this menu.
	/// </summary>
	public override void OnEscape()
	{

	}

	bool IsWait { get { return m_IsWait; } set { m_IsWait = value; } }

	public NEXT_MENU NextMenu { get { return m_Nextmenu; } set { m_Nextmenu = value; } }

	/// <summary>
	/// Index into both EventArray and CommonEventArray; -1 means no event has been shown yet.
	/// </summary>
	int m_CurrentEventProgress = -1;

	[SerializeField] EventModel m_CharacterPosition = new EventModel();

	public List<string> m_CurrentMessage = new List<string>();

	List<Vector2> m_TextureSize = new List<Vector2>();
	Texture2D[] m_TextureList;

	/// <summary>
	/// Compared against each common event's Bg so that an unchanged background is not reloaded.
	/// </summary>
	string m_CurrentBg;

	MyModel m_MyModel;
	
	public List<EventModel> m_Event = new List<EventModel>();
}
