/*
 * Loads the player's data, the gacha shop items and their 3D assets through a chain of
 * asynchronous requests, then builds a scrollable list with one showcase per shop item and a terms
 * entry at the end. A private State value moves between Menu, InitialEvent, Gacha, GachaAgain and
 * GachaResult, and it decides what touches, the escape key and buttons do. The callback given to
 * each list item stores the chosen shop item and runs SubmitGoldGacha. That method checks gold or
 * retry availability, confirms with a dialog and calls SubmitGacha to post to /gacha/get. The
 * first equipment in the result is loaded, played through the GachaController and shown in a
 * detail menu, with an again or retry option afterwards. The last result and the selected item are
 * cached for retries and are cleared whenever the menu returns to its list, closes or gives up
 * after a network error.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Menu_Gacha : EX2D_GUIController
{
	#region Privates
	
	/// <summary>
	/// RequsetAndCacheModels fills this and the chara and equipment models before shop items are
	/// requested; m_CharaModel is later used for showcase ads and for the mannequin and character
	/// lookups in ShowGachaObject.
	/// </summary>
	private UserMyModel m_UserMyModel;
	private GachaItemsModel m_GachaItemsModel;
	private EquipmentsModel m_EquipmentsModel;
	/// <summary>
	/// The shop item chosen through a list item callback. SubmitGoldGacha does nothing while it is
	/// null, and ShowUI, Close and a canceled network retry reset it.
	/// </summary>
	private ShopItems m_SelectedShopItems;
	private CharaModels m_CharaModel;
	
	#endregion
	
	// Inspector Settings
	public GameObject GroupResult;
	public GameObject Background;
	public TextMesh TextGachaItem;
	public exSprite againButton;
	public EX2D_ScrollView_Helper ScrollViewHelper;
	/// <summary>
	/// Holds one instantiated showcase per shop item, filled as UI part assets load. It stays null
	/// until the first showcase arrives, which the single-argument iterator and ClearGachaShowCases
	/// check for.
	/// </summary>
	private Dictionary<ShopItems, GachaShowCase> m_GachaShowCases;

	public Transform m_GachaDisplayCarLocator;
	private GachaDisplayCar m_GachaDisplayCar;

	public Transform m_GachaSlimeHigeLocator;
	private GachaSlimeHige m_GachaSlimeHige;
	
	[SerializeField] private Transform m_showCaseCenterPosition;
	[SerializeField] private GachaInitialEventPlayer initialEventPlayer;
	/// <summary>
	/// Replaces the again button when the last result carries a retry token; see
	/// SetActiveAgainButton.
	/// </summary>
	[SerializeField] private GachaRetryUIPart m_RetryUIPart;
	
	[SerializeField] private GameObject m_ListItemGachaGroupPrefab;
	[SerializeField] private GameObject m_ListItemGachaTermsGroupPrefab;

	/// <summary>
	/// Generated once and reused across failed /gacha/get attempts. It is cleared only after a
	/// successful response, so a request that is retried sends the same value.
	/// </summary>
	private string m_Token;
	/// <summary>
	/// The last successful /gacha/get result. CanRetry reads its retryToken, and SubmitGoldGacha
	/// reads the rarity of its first equipment.
	/// </summary>
	private GachaGetModel m_PreviousGachaGetModel;
	/// <summary>
	/// Reset at the start of each SubmitGacha and set inside the equipment cache callback when the
	/// result has isPresent; ShowGachaResult then shows the mail box dialog before the again
	/// button.
	/// </summary>
	private bool m_FullOfItemBox;
	private Dictionary<string, ResourceHolder> adModelResourceHolders;
	
	/// <summary>
	/// Runs proc on each showcase in dictionary order. It returns at once when no showcase has been
	/// loaded, and a null proc is skipped.
	/// </summary>
	public void ForAllGachaShowCases(System.Action<GachaShowCase> proc)
	{
		if (m_GachaShowCases == null) {
			return;
		}

		foreach (GachaShowCase showCase in m_GachaShowCases.Values) {
			if (proc != null) {
				proc(showCase);
			}
		}
	}

	/// <summary>
	/// Destroys the game object of every showcase, then empties the dictionary but keeps the
	/// instance, so later loads add to the same dictionary.
	/// </summary>
	private void ClearGachaShowCases()
	{
		if (m_GachaShowCases == null) {
			return;
		}

		ForAllGachaShowCases((showCase) => {
			Destroy(showCase.gameObject);
		});
		m_GachaShowCases.Clear();
	}

	/// <summary>
	/// Passes each showcase together with its shop item key. This overload does not check
	/// m_GachaShowCases for null, so it needs at least one showcase to have loaded.
	/// </summary>
	public void ForAllGachaShowCases(System.Action<GachaShowCase, ShopItems> proc)
	{
		foreach (KeyValuePair<ShopItems, GachaShowCase> pair in m_GachaShowCases) {
			if (proc != null) {
				proc(pair.Value, pair.Key);
			}
		}
	}
	
	public GachaDisplayCar GachaDisplayCar { get { return m_GachaDisplayCar; } }
	public GachaSlimeHige GachaSlimeHige { get { return m_GachaSlimeHige; } }
	
	public Transform ShowCaseCenterPosition { get { return m_showCaseCenterPosition; } }
	
	/// <summary>
	/// Menu is the list, InitialEvent covers the first-watch event, Gacha lasts while the draw
	/// plays, GachaResult is set once the detail is shown, and GachaAgain runs from an again press
	/// until the next result.
	/// </summary>
	private enum State
	{
		Menu,
		Gacha,
		GachaAgain,
		GachaResult,
		InitialEvent,
		Max,
	}
	
	private State _state = State.Menu;
	
	/// <summary>
	/// CleanupGachaScene destroys and clears the objects in slots 1 and 2.
	/// </summary>
	private GameObject[] _charas = new GameObject[3];
	/// <summary>
	/// SubmitGacha sets this; the ButtonAgain handler reads it to pick the gold or mate path.
	/// </summary>
	private GACHA_TYPE _currentGachaType = GACHA_TYPE.MATE;
	
	#region LoadData
	
	/// <summary>
	/// Adds one to m_ConnectCount, then adds one to m_LoadSuccessCount only when the whole chain
	/// succeeds; any failure goes to LoadingErrorOccured instead. Outside Menu state, only the
	/// three cached models are refreshed and the shop items and assets are left as they are.
	/// </summary>
	protected override void LoadAPIData()
	{
		GroupResult.SetActive(false);
		
		m_ConnectCount += 1;
		
		RequsetAndCacheModels(() => {
			// Shop
			if (_state == State.Menu) {
				RequestShopItems(() => {
					// On first watch, the BGM fades out and the initial event music must load
					// before the 3D models are requested. /gacha/watch is sent at the same time,
					// and the success count does not wait for it.
					if (m_GachaItemsModel.firstWatching) {
						Singleton<Sounds>.I.FadeOutBGM(1f, null, false);
						RequestInitialEventSounds(() => {
							Request3DModels(() => {
								m_LoadSuccessCount += 1;
							});
						}, () => {
							LoadingErrorOccured(HTTPRequest2.CreateClientErrorResponse<ResponseModel>(
								ErrorCode.ERR_ASSET_DOWNLOAD_CONNECTION_TIMEOUT,
								Message.Client_error_msg.ERR_CONNECTION_TIMEOUT
								));
						});
						RequestShopWatch(() => {
						});
					}
					else {
						Request3DModels(() => {
							m_LoadSuccessCount += 1;
						});
					}
				});
			}
			else {
				m_LoadSuccessCount += 1;
			}
		});
	}
	
	/// <summary>
	/// Returns true after starting the transition home.
	/// </summary>
	protected override bool OnLoadDataFailed()
	{
		GoHome();
		return true;
	}
	
	/// <summary>
	/// The three requests are nested, so user, chara and equipment models always load in that
	/// order. onCompleted runs only when all three succeed, and an error stops the chain at that
	/// step.
	/// </summary>
	private void RequsetAndCacheModels(System.Action onCompleted)
	{
		Singleton<HTTPRequest2>.I.RequestAPI<UserMyModel>("/user/my", new APISuccess<UserMyModel>((userMyModel) => {
			if (userMyModel.IsError()) {
				LoadingErrorOccured(userMyModel);
				return;
			}
			this.m_UserMyModel = userMyModel;
			
			Singleton<HTTPRequest2>.I.RequestAPI<CharaModels>("/chara/list", new APISuccess<CharaModels>((
				chara_model) => {
					if (chara_model.IsError()) {
						LoadingErrorOccured(chara_model);
						return;
					}
					m_CharaModel = chara_model;
					
					Singleton<HTTPRequest2>.I.RequestAPI<EquipmentsModel>("/equipment/list", new APISuccess<EquipmentsModel>((equipmentsModel) => {
						if (equipmentsModel.IsError()) {
							LoadingErrorOccured(equipmentsModel);
							return;
						}
						m_EquipmentsModel = equipmentsModel;
						
						onCompleted();
					}));
				}));
		}));
	}
	
	/// <summary>
	/// Also hands the tips URL and title to the base controller fields before onCompleted runs.
	/// </summary>
	private void RequestShopItems(System.Action onCompleted)
	{
		Singleton<HTTPRequest2>.I.RequestAPI<GachaItemsModel>("/gacha/items", new APISuccess<GachaItemsModel>((shopItemsModel) => {
			if (shopItemsModel.IsError()) {
				LoadingErrorOccured(shopItemsModel);
				return;
			}
			
			this.m_GachaItemsModel = shopItemsModel;
			m_TipsURL = shopItemsModel.tipsURL;
			m_TipsTitle = shopItemsModel.tipsTitle;
			
			onCompleted();
		}));
	}
	
	/// <summary>
	/// Sends the highest shop item id. For example, ids 3, 7 and 5 give sId "7", and an empty list
	/// sends "0".
	/// </summary>
	private void RequestShopWatch(System.Action onCompleted)
	{
		int sId = 0;
		
		foreach (ShopItems item in m_GachaItemsModel.shopItems)
		{
			if (sId < item.id) {
				sId = item.id;
			}
		}
		
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("sId", sId.ToString());
		
		Singleton<HTTPRequest2>.I.RequestAPI<ShopWatchModel>("/gacha/watch", parameters, new APISuccess<ShopWatchModel>((shopWatchModel) => {
			if (shopWatchModel.IsError()) {
				LoadingErrorOccured(shopWatchModel);
				return;
			}

			onCompleted();
		}));
	}
	
	/// <summary>
	/// Ad model loading starts here but is not awaited; onCompleted depends only on the UI parts
	/// load.
	/// </summary>
	private void Request3DModels(System.Action onCompleted)
	{
		RequestAdModel();
		RequestUIPartsModels(onCompleted, () => {
			Debug.LogError("Failed RequestUIPartsModels");
			LoadingErrorOccured(HTTPRequest2.CreateClientErrorResponse<ResponseModel>(
				ErrorCode.ERR_ASSET_DOWNLOAD_CONNECTION_TIMEOUT,
				Message.Client_error_msg.ERR_CONNECTION_TIMEOUT
				));
		});
	}

	/// <summary>
	/// Collects load commands for every ad equipment of every shop item. A head item's model path
	/// has "%s" replaced by "m1" and by "f1", which gives two commands; for example "x_%s" becomes
	/// "x_m1" and "x_f1". Entries that fail to load are only logged, and the holders are kept in
	/// adModelResourceHolders.
	/// </summary>
	public void RequestAdModel()
	{
		List<LoadCommand> loadCommands = new List<LoadCommand>();
		foreach (ShopItems shopItem in m_GachaItemsModel.shopItems) {
			foreach (EquipmentModel equipmentModel in shopItem.GetEquipmentsForAd()) {
				if (equipmentModel.position == (int)EQUIPMENT_TYPE.HEAD) {
					loadCommands.Add(new LoadCommand(equipmentModel.model.Replace("%s", "m1"), equipmentModel.modelVersion));
					loadCommands.Add(new LoadCommand(equipmentModel.model.Replace("%s", "f1"), equipmentModel.modelVersion));
				}
				else {
					loadCommands.Add(new LoadCommand(equipmentModel.model, equipmentModel.modelVersion));
				}
			}
		}
		Singleton<ResourceManager>.I.Load(loadCommands, (holders) => {
			if (holders != null) {
				this.adModelResourceHolders = holders;
				foreach (string key in holders.Keys) {
					ResourceHolder holder = holders[key];
					if (holder == null) {
						Debug.LogError("[Gacha] Failed to load : " + key);
					}
				}
			}
		});
	}

	#region UI Parts RequestModel
	
	/// <summary>
	/// Pairs an asset path and version with a handler. The handler receives the instantiated object
	/// and returns whether it was accepted.
	/// </summary>
	private class GachaUIPartsAssetsInfo
	{
		public string path;
		public int version;
		public Func<UnityEngine.GameObject, bool> onCompleteAction;
		/// <summary>
		/// The field initializer runs before the constructor, and the constructor always assigns
		/// the parameter, so the effective default is false.
		/// </summary>
		public bool searchOnlyResources = true;
		
		public GachaUIPartsAssetsInfo(string path, int version, Func<UnityEngine.GameObject, bool> onCompleteAction, bool searchOnlyResources = false)
		{
			this.path = path;
			this.version = version;
			this.onCompleteAction = onCompleteAction;
			this.searchOnlyResources = searchOnlyResources;
		}
	}
	
	/// <summary>
	/// Queues one showcase asset per shop item, then the slime and the car. After loading, each
	/// path found in holders is instantiated and passed to its handler, and the handler results are
	/// ANDed together. A missing path is skipped without changing the result, while null holders or
	/// a non-GameObject resource count as failure. Exactly one of onCompleted or onFailed runs, if
	/// it is not null.
	/// </summary>
	private void RequestUIPartsModels(System.Action onCompleted, System.Action onFailed = null)
	{
		List<GachaUIPartsAssetsInfo> assetsInfo = new List<GachaUIPartsAssetsInfo>();
		System.Array.ForEach(m_GachaItemsModel.shopItems, (shopItem) => {
			assetsInfo.Add(new GachaUIPartsAssetsInfo(shopItem.AssetBundlePath, shopItem.AssetBundleVersion, (obj) => {
				return OnGachaShowCaseLoadCompleted(obj, shopItem);
			}));
		});
		
		// The slime and car come only from the first shop item; an empty shopItems array throws
		// here.
		ShopItems shopItem0 = m_GachaItemsModel.shopItems[0];
		assetsInfo.Add(new GachaUIPartsAssetsInfo(shopItem0.slimeAssetPath, shopItem0.slimeAssetVersion, OnGachaSlimeHigeLoadCompleted));
		assetsInfo.Add(new GachaUIPartsAssetsInfo(shopItem0.carAssetPath, shopItem0.carAssetVersion, OnGachaDisplayCarLoadCompleted));
		
		List<LoadCommand> loadCommand = assetsInfo.ConvertAll((info) => {
			return new LoadCommand(info.path, info.version, info.searchOnlyResources);
		});
		
		Singleton<ResourceManager>.I.Load(loadCommand, (holders) => {
			bool result = true;
			if (holders != null) {
				foreach (GachaUIPartsAssetsInfo info in assetsInfo) {
					if (holders.ContainsKey(info.path)) {
						ResourceHolder holder = holders[info.path];
						GameObject obj = Instantiate(holder.Resource) as GameObject;
						if (obj != null) {
							// A single false result makes the whole load fail, but the remaining
							// assets are still instantiated and handled.
							result &= info.onCompleteAction(obj);
						}
						else {
							Debug.LogError("Can't load " + info.path + " as GameObject.");
							result = false;
						}
					}
				}
			}
			else {
				result = false;
			}
			
			if (result) {
				if (onCompleted != null) {
					onCompleted();
				}
			}
			else {
				if (onFailed != null) {
					onFailed();
				}
			}
		});
	}
	
	private void RequestInitialEventSounds(System.Action onCompleted, System.Action onFailed = null)
	{
		// The BGM asset is loaded by the enum member's name at version 1.
		string GachaOpBGMName = BGMClips.BGM_GachaOp_DL.ToString();
		
		List<LoadCommand> loadCommands = new List<LoadCommand> {
			new LoadCommand(GachaOpBGMName, 1),
		};
		
		Singleton<ResourceManager>.I.Load(loadCommands, (holders) => {
			// onCompleted only runs when the BGM was loaded; otherwise onFailed is called.
			if (holders != null && holders.ContainsKey(GachaOpBGMName)) {
				Singleton<Sounds>.I.PrepareBGM(new List<BGMClips> {
					BGMClips.BGM_GachaOp_DL,
				}, onCompleted);
			}
			else if (onFailed != null) {
				onFailed();
			}
		});
	}

	/// <summary>
	/// Registers the showcase under its shop item and replaces any earlier entry for that key. It
	/// returns false when the instantiated object has no GachaShowCase component.
	/// </summary>
	bool OnGachaShowCaseLoadCompleted(UnityEngine.GameObject obj, ShopItems shopItems)
	{
		GachaShowCase showCase = obj.GetComponent<GachaShowCase>();
		if (showCase != null) {
			if (m_GachaShowCases == null) {
				m_GachaShowCases = new Dictionary<ShopItems, GachaShowCase>();
			}
			if (m_GachaShowCases.ContainsKey(shopItems)) {
				Destroy(m_GachaShowCases[shopItems]);
			}
			m_GachaShowCases[shopItems] = showCase;
			return true;
		}
		else {
			Debug.LogError(obj.name + " doesn't have " + "GachaShowCase" + ".");
			return false;
		}
	}
	
	/// <summary>
	/// Only stores the car and does not parent it; ShowUI places it later through
	/// SetDisplayCarUITransform.
	/// </summary>
	bool OnGachaDisplayCarLoadCompleted(GameObject obj)
	{
		GachaDisplayCar displayCar = obj.GetComponent<GachaDisplayCar>();
		if (displayCar != null) {
			m_GachaDisplayCar = displayCar;
			
			//To enable shadow of GachaDisplayCar. 
			foreach(var render in m_GachaDisplayCar.GetComponentsInChildren<Renderer>(true)){
				// Shader.Find looks up the shader with the same name, and the result is assigned
				// through sharedMaterial, so the change applies to the material asset for
				// everything that uses it.
				render.sharedMaterial.shader = Shader.Find(render.sharedMaterial.shader.name);
			}
			
			return true;
		}
		else {
			Debug.LogError(obj.name + " doesn't have " + "GachaDisplayCar" + ".");
			return false;
		}
	}
	
	/// <summary>
	/// Destroys any slime from an earlier load, then parents the new one under its locator with its
	/// local transform reset.
	/// </summary>
	bool OnGachaSlimeHigeLoadCompleted(GameObject obj)
	{
		GachaSlimeHige slimeHige = obj.GetComponent<GachaSlimeHige>();
		if (slimeHige != null) {
			if (m_GachaSlimeHige != null) {
				Destroy(m_GachaSlimeHige.gameObject);
			}
			m_GachaSlimeHige = slimeHige;
			m_GachaSlimeHige.transform.parent = m_GachaSlimeHigeLocator;
			m_GachaSlimeHige.transform.ClearLocal();
			
			//To enable shadow of GachaSlimeHige. 
			foreach(var render in m_GachaSlimeHige.GetComponentsInChildren<Renderer>(true)){
				render.sharedMaterial.shader = Shader.Find(render.sharedMaterial.shader.name);
			}
			
			return true;
		}
		else {
			Debug.LogError(obj.name + " doesn't have " + "GachaSlimeHige" + ".");
			return false;
		}
	}

	//to not to referred self ortho camera.
	public void SetDisplayCarInitialTransform()
	{
		// Needs the car to be loaded. It moves the car to the scene root with a reset local
		// transform and the Default layer.
		m_GachaDisplayCar.transform.parent = null;
		m_GachaDisplayCar.transform.ClearLocal();
		m_GachaDisplayCar.gameObject.SetLayer(LayerMaskDef.Default);
	}
	
	//to refer self ortho camera
	public void SetDisplayCarUITransform()
	{
		// Takes this menu's layer, so the camera that draws this menu also draws the car.
		m_GachaDisplayCar.transform.parent = m_GachaDisplayCarLocator;
		m_GachaDisplayCar.transform.ClearLocal();
		m_GachaDisplayCar.gameObject.SetLayer(gameObject.layer);
	}

	/// <summary>
	/// The null check lets this run more than once, for example from OnClosed after an earlier
	/// call.
	/// </summary>
	public void DestroyDisplayCar()
	{
		if (m_GachaDisplayCar == null) return;

		Destroy(m_GachaDisplayCar.gameObject);
		m_GachaDisplayCar = null;
	}

	#endregion // UI Parts RequestModel
	
	#endregion // LoadData
	
	/// <summary>
	/// The list is built only in Menu state; a reload during GachaAgain keeps the existing list.
	/// </summary>
	protected override void OnLoadedData()
	{
		base.OnLoadedData();
		
		if (_state == State.Menu) {
			CreateGachaGroupScrollView();
		}
	}
	
	/// <summary>
	/// Stops iTween on this object, destroys the gacha root and closes the footer. It then resets
	/// the state, re-enables the component and clears both caches before the base close.
	/// </summary>
	public override void Close(string animationName)
	{
		iTween.Stop(gameObject);
		GameObject GachaRoot = Singleton<GUIBgManager>.I.GetGachaRoot();
		GameObject.Destroy(GachaRoot);
		GUIManager.CloseFooter();
		
		_state = State.Menu;
		
		enabled = true;
		
		ClearPreviousGachaGetModelCache();
		ClearSelectedShopItemCache();
		
		base.Close(animationName);
	}
	
	protected override void PlayOpenAnimation(string animationName)
	{
		base.PlayOpenAnimation(animationName);
		EX2D_GUITransition.ExecAnimation(gameObject, animationName);
	}
	
	/// <summary>
	/// Closes the header and resets the scroll view. A GachaAgain reopen hides the list and slime
	/// for the repeated draw instead of starting the initial event.
	/// </summary>
	public override void OnOpened()
	{
		base.OnOpened();
		
		GUIManager.GetMenu<Menu_Header>().Close();
		
		ResetGachaGroupScrollView();
		SetDescriveRegulationText();
		
		if (_state != State.GachaAgain) {
			StartInitialEventIfNeeded();
		}
		else {
			HideGachaGroupScrollView();
			EnableGachaSlime(false);
		}
	}
	
	/// <summary>
	/// Disables the back key and holds InitialEvent until the player's callback runs. That callback
	/// restores Menu and the back key, shows the UI, and then either advances a tutorial that
	/// matches Menu_Home or shows the tips webview.
	/// </summary>
	private void StartInitialEventIfNeeded()
	{
		_state = State.InitialEvent;
		
		BackKeyEnabled = false;
		
		initialEventPlayer.StartInitialEvent(this, m_GachaItemsModel, () => {
			_state = State.Menu;
			BackKeyEnabled = true;
			
			ShowUI();
			
			if(Singleton<UITutorialManager>.I.IsMatchMenu(typeof(Menu_Home), string.Empty)) {
				Singleton<UITutorialManager>.I.Next();
				Singleton<UITutorialManager>.I.OpenTutObjects(this);
			}
			else {
				ShowTipsWebviewIfNeeded();
			}
		});
	}
	
	/// <summary>
	/// OnClosed is called directly after the base close panel, so showcases and the car are
	/// released here as well.
	/// </summary>
	public override void ClosePanel(string animation = "None")
	{
		base.ClosePanel(animation);
		
		OnClosed();
	}
	
	protected override void PlayCloseAnimation(string animationName)
	{
		base.PlayCloseAnimation(animationName);
		
		EX2D_GUITransition.ExecAnimation(gameObject, animationName);
	}
	
	/// <summary>
	/// Releases the showcases, the car and the opening BGM. The slime is left in place;
	/// OnGachaSlimeHigeLoadCompleted destroys it when a new one loads.
	/// </summary>
	public override void OnClosed()
	{
		ClearGachaShowCases();
		DestroyDisplayCar();
		
		Singleton<Sounds>.I.UnLoadBGM(BGMClips.BGM_GachaOp_DL);
		
		base.OnClosed();
	}
	
	#region Gacha UI
	
	/// <summary>
	/// Gives each showcase its shop item's ad equipment and routes its button messages to this game
	/// object.
	/// </summary>
	public void SetupGachaShowCases()
	{
		ForAllGachaShowCases((showCase, shopItem) => {
			showCase.SetEquipmentsForAds(shopItem.GetEquipmentsForAd(), m_CharaModel);
			showCase.SetButtonCallbackObject(gameObject);
		});
	}
	
	/// <summary>
	/// Hides everything that ShowUI shows, including the retry part, face menu and footer, before
	/// the draw event plays.
	/// </summary>
	public void HideUI()
	{
		HideGachaGroupScrollView();
		EnableGachaDisplayCar(false);
		EnableGachaSlime(false);
		m_RetryUIPart.gameObject.SetActive(false);
		Background.GetComponent<ToggleColorTweener>().Set("Hide");
		GUIManager.GetMenu<Menu_Face>().Close();
		GUIManager.CloseFooter();
	}
	
	/// <summary>
	/// Needs the car, slime and showcases to be loaded. Clearing both caches here means a retry is
	/// no longer offered once the list is back.
	/// </summary>
	public void ShowUI()
	{
		ShowGachaGroupScrollView();
		
		ClearPreviousGachaGetModelCache();
		ClearSelectedShopItemCache();
		
		EnableGachaDisplayCar(true);
		EnableGachaSlime(true);
		
		m_RetryUIPart.gameObject.SetActive(false);
		
		SetDisplayCarUITransform();
		m_GachaDisplayCar.OpenWithoutAnimation();
		
		m_GachaSlimeHige.transform.parent = m_GachaSlimeHigeLocator.transform;
		m_GachaSlimeHige.transform.ClearLocal();
		m_GachaSlimeHige.StartOpen(() => {
		});
		m_GachaSlimeHige.Idle();
		
		SetupGachaShowCases();
		ForAllGachaShowCases((showCase) => {
			showCase.StartOpen(() => {
			});
		});
		
		Background.GetComponent<ToggleColorTweener>().Set("Show");
		
		againButton.gameObject.SetActive(false);
		
		GUIManager.GetMenu<Menu_Face>().Close();
		
		GUIManager.SetFooterKey("Gacha");
		GUIManager.OpenFooter(this, () => {
			OnEscape();
		});
	}
	
	#endregion // Gacha UI

	/// <summary>
	/// Disables this component and shows the connecting indicator while /gacha/get runs. The token,
	/// shop id and, when CanRetry holds, the previous retry token are sent. On success the result
	/// is cached, local caches and gold are updated, and the first equipment is played.
	/// </summary>
	public void SubmitGacha(GACHA_TYPE gachaType, UserMyExtModel userMyExtModel, ShopItems selectedShopItem)
	{
		_currentGachaType = gachaType;

		bool is_tutorial = false;

		m_FullOfItemBox = false;
		Singleton<GUIManager>.I.DispConnecting(true, true);
		enabled = false;
		
		if (string.IsNullOrEmpty(m_Token)) {
			m_Token = Singleton<LoginManager>.I.GenerateToken();
		}
		
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("abc", m_GachaItemsModel.abc);
		parameters.Add("sId", selectedShopItem.id.ToString());
		parameters.Add("ts", m_Token);
		if (CanRetry()) {
			parameters.Add("rt", m_PreviousGachaGetModel.retryToken);
		}
		Singleton<HTTPRequest2>.I.RequestAPI<GachaGetModel>("/gacha/get", parameters, new APISuccess<GachaGetModel>((gachaGet) => {
			if (gachaGet.GetErrorCode() != ErrorCode.ERR_NONE) {
				Singleton<GUIManager>.I.DispConnecting(false, false);
				enabled = true;
				// Setting GachaResult before rerunning SubmitGoldGacha lets it pass its state
				// check. With no retry token and enough gold, the YES branch then goes through
				// OnButtonAgainPressed.
				Dialog.RetryErrorDialog(gachaGet, (errorCode) => {
					this._state = State.GachaResult;
					SubmitGoldGacha();
				}, OnNetworkErrorRetryCanceled);
				return;
			}
			
			// Cleared only on success, so a failed request keeps the same token for the next
			// attempt.
			m_Token = null;
			
			m_PreviousGachaGetModel = gachaGet;
			
			// This counts as a tutorial draw when the tutorial is on this menu and expects
			// ButtonCosmoGacha; the tutorial then advances one step.
			if (Singleton<UITutorialManager>.I.IsMatchMenu(base.GetType(), string.Empty) && 
	            Singleton<UITutorialManager>.I.IsMatchButton("ButtonCosmoGacha")) {
				Singleton<UITutorialManager>.I.CacheTalk.Close();
				Singleton<UITutorialManager>.I.Next();
				is_tutorial = true;
			}
			
			Singleton<LocalCacheManager>.I.Equipments.Get((equips) => {
				// A normal result appends its equipments to the cached list. With isPresent, the
				// user home count goes up by one and the box-full flag is set instead.
				if (!gachaGet.isPresent) {
					equips.equipments.AddRange(gachaGet.equipments);
					Singleton<LocalCacheManager>.I.Equipments.Update(equips);
				}
				else {
					Singleton<LocalCacheManager>.I.UserHome.Get((userHome) => {
						userHome.count += 1;
						Singleton<LocalCacheManager>.I.UserHome.Update(userHome);
					});
					m_FullOfItemBox = true;
				}
			});
			
			if (is_tutorial == false) {
				// The price is subtracted locally unless this is a tutorial draw; for example,
				// 1000 gold and a price of 300 leave 700.
				userMyExtModel.myExt.gold -= selectedShopItem.price;
				Singleton<LocalCacheManager>.I.MyExt.Update(userMyExtModel);
			}
			
			if(is_tutorial == true && !Singleton<LoginManager>.I.CheckTutorial(TUTORIAL_FLAG.GACHA)) {
				Singleton<LoginManager>.I.SetTutorialOn(TUTORIAL_FLAG.GACHA);
				Native.TrackPageView(Native.PAGE_TUT,  "G");
			}
			
			// Only equipments[0] is played and shown.
			ShowGachaObject(gachaGet.equipments[0], gachaType, gachaGet.achievement);
			_state = State.Gacha;
		}));
	}
	
	/// <summary>
	/// Runs only from Menu or GachaResult with an item selected. The checks run in this order: a
	/// tutorial on this menu in Menu state draws at once, a retry token leads to a retry, enough
	/// gold opens the crystal dialog, and anything else opens the shop dialog. For example, a price
	/// of 300 with 250 gold opens the shop dialog.
	/// </summary>
	private void SubmitGoldGacha()
	{
		if (_state != State.Menu && _state != State.GachaResult) {
			return;
		}
		
		if (m_SelectedShopItems == null) {
			return;
		}
		
		Singleton<GUIManager>.I.DispConnecting(true, true);
		ControllerEnabled = false;
		
		RequestMyExt((userMyExtModel) => {
			if (userMyExtModel.GetErrorCode() != ErrorCode.ERR_NONE) {
				Dialog.RetryErrorDialog(userMyExtModel, (errorCode) => {
					SubmitGoldGacha();
				}, OnNetworkErrorRetryCanceled);
				return;
			}

			var price = m_SelectedShopItems.price;
			var ownGold = userMyExtModel.myExt.gold;

			if (Singleton<UITutorialManager>.I.IsMatchMenu(this.GetType(), string.Empty) && 
			    this._state == State.Menu) {
				SubmitGacha(GACHA_TYPE.GOLD, userMyExtModel, m_SelectedShopItems);
			}
			else if (CanRetry()) {
				// When the first previous equipment has rarity A or higher, the player confirms
				// first; lower rarities retry at once.
				if(m_PreviousGachaGetModel.equipments[0].rarity >= (int)RARITY_TYPE.A) {
					Dialog.Open(
						"ScaleIn",
						GameString.GetString(Message.Common_msg.GACHA_RETRY_CONFIRM_DIALOG_MESSAGE),
						EX2D_DialogType.YESNO,
						(buttonType) => {
							switch (buttonType) {
							case EX2D_DialogButtonType.YES:
							case EX2D_DialogButtonType.OK:
								OnButtonAgainPressed(() => {
									SubmitGacha(GACHA_TYPE.GOLD, userMyExtModel, m_SelectedShopItems);
								});
								break;
							case EX2D_DialogButtonType.NO:
							default:
								Singleton<GUIManager>.I.DispConnecting(false, false);
								ControllerEnabled = true;
								OnEscape();
								break;
							}
						}
						);
				}
				else {
					OnButtonAgainPressed(() => {
						SubmitGacha(GACHA_TYPE.GOLD, userMyExtModel, m_SelectedShopItems);
					});
				}
			}
			else if (price <= ownGold) {
				// Both YES paths re-check the state, because it may have changed while the dialog
				// was open.
				string message = string.Format(GameString.GetString(Message.Common_msg.GACHA_CONFIRM_DIALOG), this.m_SelectedShopItems.name);
				Dialog.CrystalDialog(message, ownGold, price, (buttonType) => {
					if (buttonType == EX2D_DialogButtonType.YES) {
						if (_state == State.Menu) {
							SubmitGacha(GACHA_TYPE.GOLD, userMyExtModel, m_SelectedShopItems);
						}
						else if (_state == State.GachaResult) {
							OnButtonAgainPressed(() => {
								SubmitGacha(GACHA_TYPE.GOLD, userMyExtModel, m_SelectedShopItems);
							});
						}
						else {
							Singleton<GUIManager>.I.DispConnecting(false, false);
							ControllerEnabled = true;
						}
					}
					else {
						Singleton<GUIManager>.I.DispConnecting(false, false);
						ControllerEnabled = true;
					}
				});
			}
			else {
				OpenShopDialog(
					() =>
				{
					if (this._state == State.Menu) {
						GoShop();
					}
					else if (this._state == State.GachaResult) {
						GoShop();
					}
				},
					() =>
				{
					if (this._state == State.Menu) {
						ControllerEnabled = true;
					}
					else if (this._state == State.GachaResult) {
						ControllerEnabled = true;
					}
					else {
						OnEscape();
					}
				});
			}
		}, true);
	}
	
	/// <summary>
	/// Clears both caches, then goes to the title for ERR_UNKNOWN and home for any other code.
	/// </summary>
	void OnNetworkErrorRetryCanceled(ErrorCode errorCode)
	{
		ClearPreviousGachaGetModelCache();
		ClearSelectedShopItemCache();
		
		switch(errorCode) {
			case ErrorCode.ERR_UNKNOWN:
				GoTitle();
				break;
			default:
				GoHome();
				break;
		}
	}
	
	private void ClearPreviousGachaGetModelCache()
	{
		m_PreviousGachaGetModel = null;
	}
	
	private void ClearSelectedShopItemCache()
	{
		m_SelectedShopItems = null;
	}
	
	private void SubmitMateGacha()
	{
	}
	
	/// <summary>
	/// Does nothing when no GachaController exists. Otherwise it loads the equipment model and, for
	/// non-weapons, the mannequin heads and bodies. When loading finishes it re-enables the
	/// component, hides the UI and plays the event, and the result is shown once the event ends.
	/// </summary>
	public void ShowGachaObject(EquipmentModel equipment, GACHA_TYPE gacha_type, AchievementModel achievement)
	{
		GachaController gacha_controller = Singleton<GUIBgManager>.I.GetGachaController();
		if (gacha_controller != null) {
			List<LoadCommand> loadCommands = new List<LoadCommand>();
			if (equipment.position == (int)EQUIPMENT_TYPE.HEAD) {
				// A head item loads six variants, with "%s" replaced by m1 to m3 and f1 to f3, and
				// passes false for the third LoadCommand argument.
				loadCommands.Add(new LoadCommand(equipment.model.Replace("%s", "m1"),   equipment.modelVersion, false));
				loadCommands.Add(new LoadCommand(equipment.model.Replace("%s", "m2"),   equipment.modelVersion, false));
				loadCommands.Add(new LoadCommand(equipment.model.Replace("%s", "m3"),   equipment.modelVersion, false));
				loadCommands.Add(new LoadCommand(equipment.model.Replace("%s", "f1"),   equipment.modelVersion, false));
				loadCommands.Add(new LoadCommand(equipment.model.Replace("%s", "f2"),   equipment.modelVersion, false));
				loadCommands.Add(new LoadCommand(equipment.model.Replace("%s", "f3"),   equipment.modelVersion, false));
			}
			else {
				loadCommands.Add(new LoadCommand(equipment.model, equipment.modelVersion));
			}

			if (equipment.position != (int)EQUIPMENT_TYPE.WEAPON) {
				// The male and female mannequin heads and bodies are always loaded at version 1.
				CharaModel male = CharaModel.GetMannequinModel(GENDER.MALE, m_CharaModel);
				CharaModel female = CharaModel.GetMannequinModel(GENDER.FEMALE, m_CharaModel);
				loadCommands.Add(new LoadCommand(male.head.model, 1));
				loadCommands.Add(new LoadCommand(male.body.model, 1));
				loadCommands.Add(new LoadCommand(female.head.model, 1));
				loadCommands.Add(new LoadCommand(female.body.model, 1));
			}
			
			Singleton<ResourceManager>.I.Load(
				loadCommands,
				delegate (Dictionary<string, ResourceHolder> holders) {
					enabled = true;
					Singleton<GUIManager>.I.DispConnecting(false, false);
					HideUI();
					gacha_controller.ReserveResource(holders);
					gacha_controller.PlayEvent(m_CharaModel.GetCharaForEquipmentDetail((GENDER)equipment.gender), equipment,
					                           () => {
						StartCoroutine(ShowGachaResult(equipment, achievement));
					});
				}
				);
		}
	}

	/// <summary>
	/// Waits 1.6 seconds after the event ends, then opens the detail and unlocks the achievement.
	/// While it waits the state is still Gacha, so the escape key calls SkipNotice; GachaResult is
	/// set only at the end.
	/// </summary>
	IEnumerator ShowGachaResult(EquipmentModel equipment, AchievementModel achievement)
	{
		yield return new WaitForSeconds(1.6f);
		Menu_GachaEquipmentDetail menuEquipmentDetail = GUIManager.GetMenu<Menu_GachaEquipmentDetail>();
		menuEquipmentDetail.SetEquipmentInfo(equipment);
		menuEquipmentDetail.OpenPanel("None");
		NetworkNative.unlockAchievement(achievement);

		GUIManager.OpenFooter(this, () =>
		{
			OnEscape();
		});

		// When the result went to the mail box, the again or retry option appears only after the
		// player dismisses the dialog.
		if (m_FullOfItemBox) {
			Dialog.Open("none", GameString.GetString(Message.Common_msg.SEND_MAIL_BOX_EQUIP), EX2D_DialogType.OK, (type)=>{
				SetActiveAgainButton();
			});
		} else {
			SetActiveAgainButton();
		}
		
		if(Singleton<UITutorialManager>.I.Current != null && 
		   Singleton<UITutorialManager>.I.IsMatchMenu (this.GetType(), string.Empty)) {
			Singleton<UITutorialManager>.I.OpenTutObjects(this);
		}

		_state = State.GachaResult;
	}
	
	/// <summary>
	/// Re-enables the controller. A retry token shows the retry part with the shop item's message
	/// and closes the footer; otherwise the plain again button is shown.
	/// </summary>
	private void SetActiveAgainButton()
	{
		ControllerEnabled = true;

		if (CanRetry()) {
			againButton.gameObject.SetActive(false);
			m_RetryUIPart.gameObject.SetActive(true);
			m_RetryUIPart.SetGachaSlimeHige(this.GachaSlimeHige);
			m_RetryUIPart.SetMessage(m_SelectedShopItems.retryMessage);
			m_RetryUIPart.StartAppear();
			GUIManager.CloseFooter();
		}
		else {
			againButton.gameObject.SetActive(true);
			againButton.Commit();
			m_RetryUIPart.gameObject.SetActive(false);
		}
	}
	
	#region Receive Messages
	/// <summary>
	/// In Menu state, each update sub-step requests MyExt and pushes the current gold to every
	/// showcase.
	/// </summary>
	protected override void OnUpdateSub()
	{
		if(_state == State.Menu) {
			RequestMyExt((userMyExtModel) => {
				ForAllGachaShowCases((showCase) => {
					showCase.SetOwnGemNumber(userMyExtModel.myExt.gold);
				});
			});
		}
		
		base.OnUpdateSub();
	}
	
	#region Gacha Group scroll interaction
	
	/// <summary>
	/// Scrolls only in Menu state. A vertical move at or above the scroll threshold disables
	/// showcase buttons until the touch ends, so a drag does not count as a tap.
	/// </summary>
	protected override bool OnTouchMoved(Vector3 inputPosition, Vector3 deltaPosition)
	{
		if (_state == State.Menu) {
			ScrollViewHelper.ScrollView.Scroll(inputPosition, deltaPosition);
			if (Mathf.Abs(deltaPosition.y) >= ScrollViewHelper.ScrollView.ScrollEnableThreshold) {
				ForAllGachaShowCases((showCase) => {
					showCase.EnableButtons(false);
				});
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Re-enables showcase buttons in every state.
	/// </summary>
	protected override bool OnTouchEnded(Vector3 inputPosition)
	{
		ForAllGachaShowCases((showCase) => {
			showCase.EnableButtons(true);
		});
		
		return true;
	}
	#endregion // Gacha Group scroll interaction
	
	
	/// <summary>
	/// During Gacha, it skips the notice. In GachaAgain or GachaResult, an element info panel that
	/// is not Closed takes the key first and is closed only once fully Opened. Otherwise the scene
	/// is cleaned, the controller reset and the gacha scene reloaded in Menu state. Any other state
	/// goes home.
	/// </summary>
	public override void OnEscape()
	{
		GachaController gacha_controller = null;
		switch (_state) {
		case State.Gacha: // Skip start effect.
			gacha_controller = Singleton<GUIBgManager>.I.GetGachaController();
			if (gacha_controller != null) {
				gacha_controller.SkipNotice();
			}
			break;
		case State.GachaAgain:
		case State.GachaResult:
			var menu_element_info = GUIManager.GetMenu<Menu_ElementInfo>();
			if (menu_element_info.GetState() != EX2D_GUIController.State.Closed) {
				if (menu_element_info.GetState() == EX2D_GUIController.State.Opened) {
					menu_element_info.ClosePanel();
				}
				break;
			}
			
			CleanupGachaScene();
			gacha_controller = Singleton<GUIBgManager>.I.GetGachaController();
			if (gacha_controller != null) {
				gacha_controller.Reset();
			}
			Singleton<Sounds>.I.PlayBGM(BGMClips.BGM_Menu_DL, null);
			enabled = true;
			
			_state = State.Menu;
			
			Singleton<GUIBgManager>.I.Transition(
				GUIManager.GetMenu<Menu_Gacha>(), GUIManager.GetMenu<Menu_Gacha>(), () => {
			}, () => {
			}, GUIBgManager.GachaScene, false, true);
			
			break;
		default:
			GoHome();
			break;
		}
	}
	
	/// <summary>
	/// Moves to Menu_Home with the "bg_02" background, cleans the gacha scene and opens the face
	/// menu in the first callback.
	/// </summary>
	private void GoHome()
	{
		_state = State.Menu;
		
		Singleton<GUIBgManager>.I.Transition(this, GUIManager.GetMenu<Menu_Home>(), () => {
			ShowHomeCallBack();
			GUIManager.GetMenu<Menu_Face>().OpenPanel();
		}, () => {
		}, "bg_02");
	}
	
	private void GoTitle()
	{
		_state = State.Menu;
		ReturnTitle();
	}
	
	/// <summary>
	/// Opens the shop over this menu with its own footer. The escape handler is chosen from the
	/// state at this moment: from GachaResult it returns through OnEscape, and otherwise it reloads
	/// the gacha scene in Menu state with the menu BGM.
	/// </summary>
	private void GoShop()
	{
		var menu_shop = GUIManager.GetMenu<Menu_Shop>();
		menu_shop.EnableBackground(true);
		menu_shop.OpenPanel();
		GUIManager.CloseFooter();
		GUIManager.OpenFooter(menu_shop, LayerMaskDef.GUIOverClip, () => {
			menu_shop.OnEscape();
		});
		
		switch (this._state) {
		case State.GachaResult:
			menu_shop.EscapeEvent = () =>
			{
				menu_shop.ClosePanel();
				OnEscape();
			};
			break;
		default:
			menu_shop.EscapeEvent = () =>
			{
				menu_shop.ClosePanel();
				_state = State.Menu;
				Singleton<GUIBgManager>.I.Transition(
					GUIManager.GetMenu<Menu_Gacha>(),
					GUIManager.GetMenu<Menu_Gacha>(),
					() => {},
					() => {},
					GUIBgManager.GachaScene, false, true);
				Singleton<Sounds>.I.PlayBGM(BGMClips.BGM_Menu_DL, null);
				enabled = true;
			};
			break;
		}
	}

	/// <summary>
	/// Any button other than YES, including a dismissal, runs OnPressedButtonNo.
	/// </summary>
	private void OpenShopDialog(System.Action OnPressedButtonYes, System.Action OnPressedButtonNo)
	{
		string descriptionString;

		descriptionString = GameString.GetString(Message.Common_msg.QUEST_RECOVER_ACTION);

		Dialog.Open("FadeIn",
		            descriptionString,
		            EX2D_DialogType.YESNO,
		            (button) =>
		{
			if (button == EX2D_DialogButtonType.YES) {
				OnPressedButtonYes();
			}
			else {
				OnPressedButtonNo();
			}
		}
		);
	}
	
	/// <summary>
	/// Destroys character slots 1 and 2, hides the result group and again button, and closes the
	/// equipment detail menu.
	/// </summary>
	private void CleanupGachaScene()
	{
		if (_charas[1] != null) {
			Destroy(_charas[1]);
			_charas[1] = null;
		}
		if (_charas[2] != null) {
			Destroy(_charas[2]);
			_charas[2] = null;
		}
		
		GroupResult.SetActive(false);
		againButton.gameObject.SetActive(false);
		
		Menu_GachaEquipmentDetail menu_scene_equip = GUIManager.GetMenu<Menu_GachaEquipmentDetail>();
		menu_scene_equip.ClosePanel();
	}
	
	#region Buttons
	
	/// <summary>
	/// The filters run in order. A scroll in progress blocks every button. Names starting with
	/// "Terms" go to the terms group before tutorial gating. An active tutorial lets only its
	/// expected button through on this menu and blocks all buttons elsewhere.
	/// </summary>
	public override void OnButtonPressed(EX2D_Button iButton)
	{
		// Forbid button tap while scrolling
		if (ScrollViewHelper.ScrollView.IsScrolling()) {
			return;
		}
		
		if(iButton.name.StartsWith("Terms")) {
			var terms_group = GetGachaTermsGroup();
			terms_group.OnButtonPressed(iButton.name);
			return;
		}

		if(Singleton<UITutorialManager>.I.Current != null) {
			if(Singleton<UITutorialManager>.I.IsMatchMenu (this.GetType(), string.Empty)) {
				if(!Singleton<UITutorialManager>.I.IsMatchButton (iButton.name)) {
					return;
				}
			}
			else {
				return;
			}
		}
		
		base.OnButtonPressed(iButton);
		
		switch (iButton.name) {
		case "BannerPoleLocator":
			break;
		case "ButtonAgain":
			switch (_currentGachaType) {
			case GACHA_TYPE.GOLD:
				SubmitGoldGacha();
				break;
			case GACHA_TYPE.MATE:
				SubmitMateGacha();
				break;
			}
			break;
		// Retry always uses the gold path, whatever gacha type is current.
		case "ButtonRetry":
			SubmitGoldGacha();
			break;
		case "ButtonNoThanks":
			if (_state == State.GachaResult) {
				OnEscape();
			}
			break;
		}
	}
	
	private void SetDescriveRegulationText()
	{
		string text = GameString.GetString(Message.Common_msg.GACHA_DESCRIBE_REGLARION);
	}
	
	public override void OnOrientationChanged(OrientationManager.Orientation orientation)
	{
		base.OnOrientationChanged(orientation);
		// Items are repositioned before the scroll position is reset, so the new layout sets the
		// scroll bounds.
		ScrollViewHelper.RepositionItems();
		ScrollViewHelper.ScrollView.ResetScrollPos();
		
		SetDescriveRegulationText();
	}
	
	#region Callbacks
	
	/// <summary>
	/// Passed to every list item. It stores the item first, because SubmitGoldGacha returns at once
	/// without one.
	/// </summary>
	private void OnButtonCosmoGachaPressed(ShopItems shopItems)
	{
		m_SelectedShopItems = shopItems;		
		SubmitGoldGacha();
	}
	
	private void OnEquipmentSelected(EquipmentModel equipment)
	{
		Menu_EquipmentDetail menuEquipmentDetail = GUIManager.GetMenu<Menu_EquipmentDetail>();
		// Shows the equipment at max level, with this menu given as the caller.
		menuEquipmentDetail.SetEquipmentInfoAsMaxLevel(this, equipment);
		menuEquipmentDetail.OpenPanel();
	}
	
	private void OnButtonViewAllPressed(bool open)
	{
		ScrollViewHelper.RepositionItems();
	}
	
	/// <summary>
	/// Disables the component, cleans the scene and sets GachaAgain, then transitions to this same
	/// menu. The controller is reset in the first callback, and OnCompleteFadeIn, which sends the
	/// next request, is passed as the second. If OnOpened and OnLoadedData run during the
	/// transition, they take their GachaAgain branches.
	/// </summary>
	private void OnButtonAgainPressed(System.Action OnCompleteFadeIn)
	{
		enabled = false;
		
		CleanupGachaScene();
		GUIManager.CloseFooter();
		m_RetryUIPart.gameObject.SetActive(false);
		
		_state = State.GachaAgain;
		
		Singleton<GUIBgManager>.I.Transition(
			this, this, () => {
				GachaController gacha_controller = Singleton<GUIBgManager>.I.GetGachaController();
				if (gacha_controller != null) {
					gacha_controller.Reset();
				}
			}, OnCompleteFadeIn, GUIBgManager.GachaScene);
	}
	
	/// <summary>
	/// True only for a cached result with a non-empty retryToken; a result whose retryToken is ""
	/// gives false.
	/// </summary>
	private bool CanRetry()
	{
		return m_PreviousGachaGetModel != null && string.IsNullOrEmpty(m_PreviousGachaGetModel.retryToken) == false;
	}
	
	void ShowHomeCallBack()
	{
		CleanupGachaScene();
	}
	
	/// <summary>
	/// The coroutine yields null once, so proc runs on the following frame if this object is still
	/// active.
	/// </summary>
	private void InvokeAtNextFrame(System.Action proc)
	{
		StartCoroutine(InvokeAtNextFrameImpl(proc));
	}
	
	private IEnumerator InvokeAtNextFrameImpl(System.Action proc)
	{
		yield return null;
		if (proc != null) {
			proc();
		}
	}
	
	#endregion Callbacks
	
	#endregion Buttons
	
	#region Gacha Group scroll

	/// <summary>
	/// Clears the list and adds one entry per shop item that has a loaded showcase, then always
	/// appends the terms group as the last item.
	/// </summary>
	private void CreateGachaGroupScrollView()
	{
		ScrollViewHelper.Clear();
		foreach (var item in m_GachaItemsModel.shopItems) {
			var listItemGachaGroup = ((GameObject)Instantiate(m_ListItemGachaGroupPrefab)).GetComponent<ListItemGachaGroup>();
			listItemGachaGroup.SetData(item,
			                           m_CharaModel,
			                           OnButtonCosmoGachaPressed,
			                           OnButtonViewAllPressed,
			                           OnEquipmentSelected);
			// An item with no loaded showcase, or a showcase entry stored as null, is skipped.
			GachaShowCase showCase = null;
			if (m_GachaShowCases != null) {
				m_GachaShowCases.TryGetValue(item, out showCase);
			}
			if (showCase == null) {
				Debug.LogError("shopItem : " + item.id + " doesn't match any showcase.");
				continue;
			}
			
			listItemGachaGroup.SetGachaShowCase(showCase);
			
			ScrollViewHelper.AddItem(listItemGachaGroup.gameObject);
		}
		
		var listItemTermsGroup = ((GameObject)Instantiate(m_ListItemGachaTermsGroupPrefab)).GetComponent<ListItemGachaTermsGroup>();
		listItemTermsGroup.SetTosCallBackClass(this.gameObject);
		listItemTermsGroup.SetTermsOfUse(m_GachaItemsModel.termsOfUse);
		ScrollViewHelper.AddItem(listItemTermsGroup.gameObject);
	}
	
	private void ResetGachaGroupScrollView()
	{
		ScrollViewHelper.UpdateScrollContentSize();
		ScrollViewHelper.UpdateStartPosition();
		ScrollViewHelper.RepositionItems();
		ScrollViewHelper.ScrollView.ResetScrollPos();
	}

	/// <summary>
	/// Compares shop items by reference. The last match wins, and null is returned when none is
	/// found.
	/// </summary>
	private ListItemGachaGroup FindTargetListItem(ShopItems shopItems)
	{
		ListItemGachaGroup ret = null;
		ScrollViewHelper.Items.ForEach((obj) => {
			var listItemGachaGroup = obj.GetComponent<ListItemGachaGroup>();
			if (listItemGachaGroup == null) return;
			if (listItemGachaGroup.ShopItems == null) return;
			if (listItemGachaGroup.ShopItems == shopItems) {
				ret = listItemGachaGroup;
			}
		});
		return ret;
	}

	/// <summary>
	/// Returns the last item with a ListItemGachaTermsGroup component, or null if there is none.
	/// </summary>
	private ListItemGachaTermsGroup GetGachaTermsGroup()
	{
		ListItemGachaTermsGroup ret = null;
		ScrollViewHelper.Items.ForEach((obj) => {
			var termsGroup = obj.GetComponent<ListItemGachaTermsGroup>();
			if (termsGroup != null) {
				ret = termsGroup;
			}
		});
		return ret;
	}
	
	public void ShowGachaGroupScrollView()
	{
		ScrollViewHelper.gameObject.SetActive(true);
	}
	
	public void HideGachaGroupScrollView()
	{
		ScrollViewHelper.gameObject.SetActive(false);
	}
	
	#endregion // Gacha Group scroll
	
	#region Gacha Character Rotator
	
	/// <summary>
	/// Toggles the locator, so whatever is parented under it is hidden or shown with it.
	/// </summary>
	public void EnableGachaSlime(bool enable)
	{
		m_GachaSlimeHigeLocator.gameObject.SetActive(enable);
	}
	
	public void EnableGachaDisplayCar(bool enable)
	{
		m_GachaDisplayCarLocator.gameObject.SetActive(enable);
	}
	
	#endregion // Gacha Character Rotator
}
#endregion // Receive Messages
