/*
 * Drives the equipment evolution screen through two modes, and whether the equipment scroll view
 * is active is the flag that tells them apart. Loading chains the user, extension, character,
 * equipment and item requests, and each request starts only after the one before it succeeds.
 * While the list is active, touches go to it and the two buttons do nothing. Picking an entry
 * hides the list and shows the materials, price and start button. Starting sends the evolve
 * request, updates the cached models, loads model bundles and then moves to Menu_GouseiMain for
 * the result, with isStarting blocking repeat presses in between.
 */
using UnityEngine;
using System.Collections.Generic;

public class Menu_Shinka : EX2D_GUIController {

	//----------------------------------------------------
	// Field

	// BaseEquipmentSelectionWindowのプレハブ
	[SerializeField]
	private PrefabLocator baseEquipmentSelectionWindowLocator;

	// ShinkaEquipmentScrollViewのプレハブ
	[SerializeField]
	private PrefabLocator shinkaEquipmentScrollViewLocator;

	// ItemsSelectionScaleのプレハブ
	[SerializeField]
	private PrefabLocator itemsSelectionScaleLocator;
	/// <summary>
	/// Limits only where a touch may begin on the item scale; move and release events reach the
	/// scale wherever the finger is.
	/// </summary>
	[SerializeField]
	private TouchArea itemsSelectionScaleTouchArea;

	// ExpCoinWindowのプレハブ
	[SerializeField]
	private PrefabLocator expCoinWindowLocator;

	//ほしいとうぐ窓のトグル
	[SerializeField]
	private ToggleTransformTweener itemNecessaryWindowTween;

	// アイテムのリスト
	[SerializeField]
	private PrefabLocator[] _listItemShinkaItemLocators;
	/// <summary>
	/// Filled on first read of listItemShinkaItems and kept after that, so slot order always
	/// follows the serialized locator order.
	/// </summary>
	private ListItemShinkaItem[] _listItemShinkaItems;
	/// <summary>
	/// Slot i shows evolveMaterials[i] of the selected equipment; OnBaseEquipmentSelected empties
	/// any slot past the end of the material list.
	/// </summary>
	private ListItemShinkaItem[] listItemShinkaItems {
		get {
			if(_listItemShinkaItems == null) {
				_listItemShinkaItems = System.Array.ConvertAll(_listItemShinkaItemLocators,
					l => l.GetInstance<ListItemShinkaItem>() );
			}
			return _listItemShinkaItems;
		}
	}

	// UIAdviceCharacterWindow
	[SerializeField]
	private PrefabLocator _uIAdviceCharacterWindowLocator;
	/// <summary>
	/// Looks up the instance through the locator on every access instead of caching it.
	/// </summary>
	private UIAdviceCharacterWindow uIAdviceCharacterWindow {
		get {
			return _uIAdviceCharacterWindowLocator.GetInstance<UIAdviceCharacterWindow>();
		}
	}

	[SerializeField]
	private EX2D_Button buttonStartShinka;
	[SerializeField]
	private EX2D_Button buttonTouchToAdvice;

	/// <summary>
	/// Handed to the base equipment panel with each selection.
	/// </summary>
	[SerializeField]
	private Color colorLevelShort;

	// グウセイ完了時のパースペクティブカメラの初期値
	private Vector3 defaultPerspectiveCameraPosition;
	private Vector3 defaultPerspectiveCameraScale;
	private Quaternion defaultPerspectiveCameraRotation;
	/// <summary>
	/// Its camera is switched on and off opposite to the GUI manager's perspective camera by
	/// EnablePerspectiveCamera.
	/// </summary>
	[SerializeField]
	private Transform perspectiveCameraLocator;

	/// <summary>
	/// Set by the load chain and replaced with the response's user data after a successful evolve;
	/// its money gates evolving.
	/// </summary>
	private MyModel m_MyModel;
	private CharaModels m_CharaModels;
	/// <summary>
	/// Changed in place after an evolve: the evolved equipment takes the base equipment's slot in
	/// the list.
	/// </summary>
	private EquipmentsModel m_EquipmentsModel;
	/// <summary>
	/// Counts are lowered in place after an evolve, so later progress and sufficiency checks see
	/// the items that were consumed.
	/// </summary>
	private ItemModels m_ItemModels;

	/// <summary>
	/// Assigned only in OnBaseEquipmentSelected and null before the first pick; the start and
	/// advice handlers read it.
	/// </summary>
	private EquipmentModel selectedBaseEquipmentModel;

	private EquipmentModel m_initialEquipmentModel;
	/// <summary>
	/// Write-only input; OnOpened selects it once and clears it, and OnClosed clears it as well so
	/// a value that was never used does not carry over to the next open.
	/// </summary>
	public EquipmentModel InitialEquipmentModel
	{
		set
		{
			m_initialEquipmentModel = value;
		}
	}

	// 二重押し防止
	private bool isStarting;

	//----------------------------------------------------
	// Private Method

	/// <summary>
	///	初期化
	/// </summary>
	private void Initialize() {
		// Runs first so the scroll view is resized and clipped for the current orientation before
		// anything is set up.
		OnOrientationChanged(Singleton<OrientationManager>.I.CurrentMode);

		ShinkaBaseEquipmentSelectionWindow baseEquipmentSelectionWindow = baseEquipmentSelectionWindowLocator.GetInstance<ShinkaBaseEquipmentSelectionWindow>();
		baseEquipmentSelectionWindow.Init();
		// Tapping the base equipment panel calls OnBaseEquipmentWindowPressed, which switches back
		// to list mode.
		baseEquipmentSelectionWindow.SetOnBaseWindowSelectedDelegate( this,
			OnBaseEquipmentWindowPressed, true );

		ToggleTransformTweener selectionWindowTween = baseEquipmentSelectionWindowLocator.GetComponent<ToggleTransformTweener>();
		selectionWindowTween.Init();

		itemNecessaryWindowTween.Init();

		ShinkaEquipmentScrollView shinkaEquipmentScrollView = shinkaEquipmentScrollViewLocator.GetInstance<ShinkaEquipmentScrollView>();
		shinkaEquipmentScrollView.Init();
		shinkaEquipmentScrollView.SetParentController(this);

		foreach(ListItemShinkaItem listItemShinkaItem in listItemShinkaItems) {
			listItemShinkaItem.Init();
			// Every material slot starts blank; slots are only filled after an equipment is
			// chosen.
			listItemShinkaItem.SetNoItem();
		}

		GouseiItemSelectionScale itemsSelectionScale = itemsSelectionScaleLocator.GetInstance<GouseiItemSelectionScale>();
		itemsSelectionScale.Init();

		GouseiExpCoinWindow expCoinWindow = expCoinWindowLocator.GetInstance<GouseiExpCoinWindow>();
		expCoinWindow.Reset();

		uIAdviceCharacterWindow.Init();

		// The start button begins disabled, gray and hidden; only a selection in
		// OnBaseEquipmentSelected can enable it.
		buttonStartShinka.Disable();
		buttonStartShinka.SetGrayScale( true );
		buttonStartShinka.gameObject.SetActive( false );

		// The menu's own perspective camera stays on while the menu is up; OnClosed and the
		// footer's home action turn it off again.
		EnablePerspectiveCamera(true);

		// Resets the double-press guard in case an earlier session left it set.
		isStarting = false;
	}

	/// <summary>
	/// Runs on every open after the data has loaded; activating the scroll view puts the menu in
	/// list mode.
	/// </summary>
	private void ShowViews() {
		shinkaEquipmentScrollViewLocator.gameObject.SetActive(true);

		SetupShinkaEquipmentScrollView( m_EquipmentsModel, m_ItemModels, m_CharaModels );

		GouseiExpCoinWindow expCoinWindow = expCoinWindowLocator.GetInstance<GouseiExpCoinWindow>();
		// Shows a price of 0 against the player's money until an equipment is picked.
		expCoinWindow.SetCoin(0, m_MyModel.money);

		ControllerEnabled = true;

		// 必要なUIを表示する
		GUIManager.GetMenu<Menu_Face>().Close("None");
		// The footer's home action turns the menu camera off before ShowHome, which gives the GUI
		// perspective camera back.
		GUIManager.OpenFooter( this, OnBackButtonPressed, () => { EnablePerspectiveCamera(false); ShowHome(); } );
		GUIManager.SetFooterKey("Shinka");
	}

	/// <summary>
	/// サーバーリクエスト、モデル作成
	/// </summary>
	private void RequestAndCacheModels() {
		// Raised once for the whole chain; the matching success count goes up only after all five
		// responses succeed.
		m_ConnectCount++;

		// Each response is checked for an error first; on error LoadingErrorOccured is called and
		// no later request is sent.
		Singleton<HTTPRequest2>.I.RequestAPI<UserMyModel>("/user/my", (UserMyModel mymodel)
		=> {
			if(mymodel.IsError()) {
				LoadingErrorOccured(mymodel);
				return;
			}

			m_MyModel = mymodel.my;

			// The extension response is only checked for an error; none of its data is kept.
			Singleton<HTTPRequest2>.I.RequestAPI<UserMyExtModel>("/user/myext", (UserMyExtModel myext) => {

				if(myext.IsError()) {
					LoadingErrorOccured(myext);
					return;
				}

				Singleton<HTTPRequest2>.I.RequestAPI<CharaModels>("/chara/list", (CharaModels chara_model) => {

					if(chara_model.IsError()) {
						LoadingErrorOccured(chara_model);
						return;
					}

					m_CharaModels = chara_model;

					// The equipment cache is cleared only after the character list has arrived,
					// just before the equipment list is requested.
					Singleton<LocalCacheManager>.I.Equipments.Clear();

					Singleton<HTTPRequest2>.I.RequestAPI<EquipmentsModel>("/equipment/list", (EquipmentsModel equipments)
					=> {
						if(equipments.IsError()) {
							LoadingErrorOccured(equipments);
							return;
						}

						m_EquipmentsModel = equipments;

						Singleton<LocalCacheManager>.I.Items.Clear();

						Singleton<HTTPRequest2>.I.RequestAPI<ItemModels>("/item/list", (ItemModels items)
						=> {
							if(items.IsError()) {
								LoadingErrorOccured(items);
								return;
							}

							m_ItemModels = items;

							// Reached only when every request in the chain has succeeded, after
							// all four models are stored.
							m_LoadSuccessCount++;

						} );	// item list

					} );	// equipment list

				} );	// chara list

			} );	// userext

		});		// user/my
	}

	//----------------------------------------------------
	// Public Method

	/// <summary>
	/// APIデータのロード
	/// </summary>
	protected override void LoadAPIData() {
		// Resets the UI before the requests go out, so the widgets are in their starting state
		// whether or not loading succeeds.
		Initialize();
		RequestAndCacheModels();
	}

	/// <summary>
	/// 初期情報のロードの失敗
	/// </summary>
	protected override bool OnLoadDataFailed() {
		// A failed load leaves through the same route as the back button.
		OnBackButtonPressed();
		return true;
	}

	/// <summary>
	/// ロードしたデータを読み込み終わった後の処理
	/// </summary>
	protected override void OnLoadedData() {
		Menu_Title menu_title = GUIManager.GetMenu<Menu_Title>();
		menu_title.SetPositionUpper();
	}

	public override void OnOpened()
	{
		base.OnOpened();

		ShowViews();

		// A preset equipment skips the list and opens straight in detail mode; it is cleared so a
		// later open does not pick it again.
		if(m_initialEquipmentModel != null)
		{
			OnBaseEquipmentSelected(m_initialEquipmentModel);
			m_initialEquipmentModel = null;
		}

		Singleton<Sounds>.I.PlayBGM(BGMClips.BGM_Menu_DL);
	}

	public override void OnClosed() {
		EnablePerspectiveCamera(false);

		m_initialEquipmentModel = null;

		base.OnClosed();
	}

	//ボタンイベント
	public override void OnButtonPressed(EX2D_Button iButton) {
		// Buttons are matched by GameObject name, and both are ignored while the list is showing.
		switch(iButton.name) {
			case "ButtonStartShinka": //進化する！
				if(shinkaEquipmentScrollViewLocator.gameObject.activeSelf)
					break;
				OnButtonStartShinkaPressed();
				break;
			case "ButtonTouchToAdvice": //タッチして説明
				if(shinkaEquipmentScrollViewLocator.gameObject.activeSelf)
					break;
				OnButtonTouchToAdvicePressed();
				break;
			default:
				break;
		}
	}

	protected override bool OnTouchBegan( Vector3 inputPosition )
	{
		// In list mode the scroll view takes the touch and true is returned; otherwise the scale
		// gets it only when it starts inside its touch area, and false is returned.
		if( shinkaEquipmentScrollViewLocator.gameObject.activeSelf )
		{
			ShinkaEquipmentScrollView shinkaEquipmentScrollView = shinkaEquipmentScrollViewLocator.GetInstance<ShinkaEquipmentScrollView>();
			shinkaEquipmentScrollView.TouchBegan( inputPosition );

			return true;
		}

		if( itemsSelectionScaleTouchArea.IsInTouchArea( inputPosition, GUICamera ) )
		{
			GouseiItemSelectionScale itemsSelectionScale = itemsSelectionScaleLocator.GetInstance<GouseiItemSelectionScale>();
			itemsSelectionScale.OnTouchBegin( inputPosition );
		}
		return false;
	}
	protected override bool OnTouchMoved( Vector3 inputPosition, Vector3 deltaPosition )
	{
		// Ignores very small moves: a delta of (1,1) has a squared length of 2 and is dropped,
		// while (2,1) gives 5 and is processed.
		if( deltaPosition.sqrMagnitude < 5 )
		{
			return false;
		}

		if( shinkaEquipmentScrollViewLocator.gameObject.activeSelf )
		{
			ShinkaEquipmentScrollView shinkaEquipmentScrollView = shinkaEquipmentScrollViewLocator.GetInstance<ShinkaEquipmentScrollView>();
			shinkaEquipmentScrollView.Scroll( inputPosition, deltaPosition );

			return true;
		}

		// In detail mode every move that passes the threshold is forwarded to the scale before the
		// base handling runs.
		GouseiItemSelectionScale itemsSelectionScale = itemsSelectionScaleLocator.GetInstance<GouseiItemSelectionScale>();
		itemsSelectionScale.OnTouchMoved( inputPosition, deltaPosition );

		return base.OnTouchMoved( inputPosition, deltaPosition );
	}

	protected override bool OnTouchEnded( Vector3 inputPosition )
	{
		if( shinkaEquipmentScrollViewLocator.gameObject.activeSelf )
		{
			ShinkaEquipmentScrollView shinkaEquipmentScrollView = shinkaEquipmentScrollViewLocator.GetInstance<ShinkaEquipmentScrollView>();
			shinkaEquipmentScrollView.TouchRelease( inputPosition );

			return true;
		}

		GouseiItemSelectionScale itemsSelectionScale = itemsSelectionScaleLocator.GetInstance<GouseiItemSelectionScale>();
		// In detail mode every release reaches the scale, even when the touch did not start in its
		// area.
		itemsSelectionScale.Release();

		return true;
	}

	public override void OnEscape() {
		OnBackButtonPressed();
	}

	private void OnBackButtonPressed() {
		// In list mode, back leaves the menu for the equipment screen; in detail mode it only
		// returns to the list.
		if( shinkaEquipmentScrollViewLocator.gameObject.activeSelf )
		{
			ShinkaEquipmentScrollView shinkaEquipmentScrollView = shinkaEquipmentScrollViewLocator.GetInstance<ShinkaEquipmentScrollView>();

			if(shinkaEquipmentScrollView != null && shinkaEquipmentScrollView.ScrollView != null) {
				// The list rows are cleared before the transition; the comment below gives the
				// reason.
				shinkaEquipmentScrollView.ScrollView.Helper.Clear(true);
			}

			//すでにあるリソースは再作成できないので、リロードをかける
			Singleton<GUIBgManager>.I.Transition( this, GUIManager.GetMenu<Menu_Equipment>(),
			() => {
				// These steps run inside the transition: close this menu, empty the menu stack,
				// move the title down and open the face panel.
				Close("None");
				GUIManager.I.ClearStack();

				Menu_Title menu_title = GUIManager.GetMenu<Menu_Title>();
				menu_title.SetPositionLower();

				Menu_Face menuFace = GUIManager.GetMenu<Menu_Face>();
				menuFace.OpenPanel();
			},
			() => {},
			"bg_party", false );
		}
		else
		{
			OnBaseEquipmentWindowPressed();
		}
	}

	public override void OnOrientationChanged(OrientationManager.Orientation orientation) {
		// The scroll view lookup is null-checked here because this runs from Initialize as well as
		// on real orientation changes.
		ShinkaEquipmentScrollView shinkaEquipmentScrollView = shinkaEquipmentScrollViewLocator.GetInstance<ShinkaEquipmentScrollView>();
		if(shinkaEquipmentScrollView != null) {
			shinkaEquipmentScrollView.ResizeViews();
			shinkaEquipmentScrollView.UpdateClipper();
		}

		base.OnOrientationChanged(orientation);
	}

	/// <summary>
	/// Returns to list mode: shows the list, hides the start button and advice, and slides the base
	/// panel and materials panel back.
	/// </summary>
	private void OnBaseEquipmentWindowPressed() {

		shinkaEquipmentScrollViewLocator.gameObject.SetActive(true);
		buttonStartShinka.gameObject.SetActive(false);

		ShinkaEquipmentScrollView shinkaEquipmentScrollView = shinkaEquipmentScrollViewLocator.GetInstance<ShinkaEquipmentScrollView>();
		shinkaEquipmentScrollView.ResizeViews();
		shinkaEquipmentScrollView.UpdateClipper();

		uIAdviceCharacterWindow.Hide();

		ToggleTransformTweener selectionWindowTween = baseEquipmentSelectionWindowLocator.GetComponent<ToggleTransformTweener>();
		selectionWindowTween.PlayTween("Initial");

		itemNecessaryWindowTween.PlayTween("Right");
	}

	private void OnBaseEquipmentSelected( EquipmentModel equipmentModel ) {
		// Entered when a scroll view entry is picked or when a preset equipment is passed to
		// OnOpened; it switches to detail mode.
		selectedBaseEquipmentModel = equipmentModel;

		shinkaEquipmentScrollViewLocator.gameObject.SetActive(false);
		buttonStartShinka.gameObject.SetActive(true);

		// Progress for the bar under the base panel; it uses the same calculation as the list
		// entries.
		float progression = CalculateProgression( equipmentModel, m_ItemModels );

		// All three conditions must hold: enough of every material, level at or above max, and
		// price no higher than money. For example, level 30 of 30 with price 5000 and money 4000
		// gives false.
		bool canEvolve = CheckHasEnoughItems( selectedBaseEquipmentModel )
			&& equipmentModel.level >= equipmentModel.maxLevel
			&& selectedBaseEquipmentModel.evolvePrice <= m_MyModel.money;

		ShinkaBaseEquipmentSelectionWindow selectionWindow = baseEquipmentSelectionWindowLocator.GetInstance<ShinkaBaseEquipmentSelectionWindow>();
		selectionWindow.SetBaseEquipmentInfo(this, equipmentModel, colorLevelShort);
		// Shows the equipment this one will become.
		selectionWindow.SetTargetEquipmentInfo( equipmentModel.nextEquipment.ToEquipmentModel() );
		selectionWindow.SetProgression( progression );
		// Keeps the list in step with a favorite toggle: it finds the row whose base id matches
		// the current selection and sets its mark.
		selectionWindow.SetOnFavoriteBaseEquipment( ( bool isFavorite ) =>
			{
				ShinkaEquipmentScrollView shinkaEquipmentScrollView =
					shinkaEquipmentScrollViewLocator.GetInstance<ShinkaEquipmentScrollView>();
				GameObject dragObject = shinkaEquipmentScrollView.ScrollView.Helper.Items.Find( ( GameObject o ) =>
					{
						ListItemShinkaEquipment equipItem = o.GetComponent<ListItemShinkaEquipment>();
						return equipItem.GetBaseEquipmentInfo().id == selectedBaseEquipmentModel.id;
					} );
				if( dragObject != null )
				{
					ListItemShinkaEquipment equipItem = dragObject.GetComponent<ListItemShinkaEquipment>();
					equipItem.SetFavoriteBaseEquipment( isFavorite );
				}
			} );

		ToggleTransformTweener selectionWindowTween = baseEquipmentSelectionWindowLocator.GetComponent<ToggleTransformTweener>();
		selectionWindowTween.PlayTween("Show");

		GouseiItemSelectionScale itemsSelectionScale = itemsSelectionScaleLocator.GetInstance<GouseiItemSelectionScale>();
		// Resets the scale so items from an earlier evolve are not left showing.
		itemsSelectionScale.Init();

		itemNecessaryWindowTween.PlayTween("Show");

		// 必要材料の表示
		for(int i = 0; i < listItemShinkaItems.Length; i++) {
			ListItemShinkaItem listItemShinkaItem = listItemShinkaItems[i];

			if( i < equipmentModel.evolveMaterials.Count ) {

				EvolveMaterialModel evolveMaterialModel = equipmentModel.evolveMaterials[i];
				ItemModel itemModel = m_ItemModels.items.Find(e => e.id == evolveMaterialModel.id);
				// An item the player has never owned is shown as 0 owned.
				int itemCount = itemModel != null ? itemModel.count : 0;

				listItemShinkaItem.SetItemInfo(evolveMaterialModel.ToItemModel(), itemCount, evolveMaterialModel.count);
			} else {
				listItemShinkaItem.SetNoItem();
			}
		}

		// ギルの表示
		GouseiExpCoinWindow expCoinWindow = expCoinWindowLocator.GetInstance<GouseiExpCoinWindow>();
		// Shows the evolve price against the player's current money.
		expCoinWindow.SetCoin(selectedBaseEquipmentModel.evolvePrice, m_MyModel.money);

		// The button is always shown in detail mode but only clickable when canEvolve holds; when
		// it does, it also gets a punch animation to draw attention.
		buttonStartShinka.Enable( canEvolve );
		buttonStartShinka.SetGrayScale( !canEvolve );

		if( canEvolve ) {
			buttonStartShinka.GetComponent<PunchScaleTween>().Play();
		}
	}

	private void OnButtonStartShinkaPressed() {
		// Nothing is selected yet, so the press is ignored.
		if(selectedBaseEquipmentModel == null) {
			// 進化できません
			return;
		}

		if( isStarting ) {
			return;
		}

		// Evolving is blocked unless the level is exactly maxLevel; a dialog explains the
		// shortfall.
		if( selectedBaseEquipmentModel.maxLevel != selectedBaseEquipmentModel.level ) {
			Dialog.Open(
				"None",
				GameString.GetString(Message.Common_msg.MSG_EVOLVE_LEVEL_SHORT),
				EX2D_DialogType.OK
			);
			return;
		}

		if( selectedBaseEquipmentModel.evolvePrice > m_MyModel.money ) {
			Dialog.Open(
				"None",
				GameString.GetString(Message.Common_msg.MSG_EVOLVE_COST_SHORT),
				EX2D_DialogType.OK
			);
			return;
		}

		// Set before the request so a second press while the evolve request and asset loads run
		// returns early; it is cleared again inside GoShinkaResult or when the request or load fails.
		isStarting = true;

		// 消費するアイテムをDictionary化
		Dictionary<ItemModel, int> selectedItems = new Dictionary<ItemModel, int>();
		// Builds a map from the player's own ItemModel objects to the count each material needs,
		// for the request and for the scale animation.
		foreach(EvolveMaterialModel evolveMaterialModel in selectedBaseEquipmentModel.evolveMaterials) {
			ItemModel itemModel = m_ItemModels.items.Find(e => e.id == evolveMaterialModel.id);
			if( itemModel == null ) {
				Debug.LogError("Item is short! itemId:"+evolveMaterialModel.id);
				return;
			}
			selectedItems.Add(itemModel, evolveMaterialModel.count);
		}

		// The order is evolve request, then asset load, then items onto the scale, then a
		// materials panel slide, then GoShinkaResult one second later; either failure callback
		// clears isStarting.
		RequestEquipmentEvolve(selectedBaseEquipmentModel, selectedItems, (evolveModel) => {

			// アセットバンドルロード
			RequestAssetBundles( m_CharaModels, evolveModel.evolve, (charaModel) => {

				SetItemsToScale( selectedItems );

				// The materials panel slides out to the left in portrait and to the right in
				// landscape.
				switch (Singleton<OrientationManager>.I.CurrentMode) {
				case OrientationManager.Orientation.PORTRAIT:
					itemNecessaryWindowTween.PlayTween("Left");
					break;
				case OrientationManager.Orientation.LANDSCAPE:
					itemNecessaryWindowTween.PlayTween("Right");
					break;
				}

				// Invoke calls the method by name, so renaming GoShinkaResult would break this
				// without any compile error.
				Invoke( "GoShinkaResult", 1.0f );
			});
		} );
	}

	private void GoShinkaResult() {
		Menu_GouseiMain gousei_main = GUIManager.GetMenu<Menu_GouseiMain>();

		// The first callback hides the footer and result UI, clears isStarting, switches music and
		// moves the tutorial on if one is running; the second callback shows the evolve result.
		Singleton<GUIBgManager>.I.TransitionWhiteOut( this, gousei_main,
		() => {
			GUIManager.CloseFooter();
			gousei_main.HideUI();

			isStarting = false;

			Singleton<Sounds>.I.PlayBGM(BGMClips.BGM_Evolve_DL);

			if(Singleton<UITutorialManager>.I.Current != null) {
				Singleton<UITutorialManager>.I.Next();
			}
		},
		() => {
			gousei_main.DispEvolveResult();
		},
		GUIBgManager.GachaScene, false, true );
	}

	/// <summary>
	/// いんふぉメニューを出す
	/// </summary>
	private void OnButtonTouchToAdvicePressed() {
		// Works as a toggle: if the advice is hidden, it shows the first unmet condition in the
		// order level, then materials, then money; if all are met, nothing is shown.
		if( !uIAdviceCharacterWindow.IsShow ) {
			// Reads the selection without a null check; this runs only in detail mode, which is
			// entered through a selection.
			if( selectedBaseEquipmentModel.maxLevel > selectedBaseEquipmentModel.level ) {
				uIAdviceCharacterWindow.SetText(GameString.GetString(Message.Common_msg.MSG_COMPO_EVOLVE_LEVEL_SHORT));
				uIAdviceCharacterWindow.Show();
			}
			else if( !CheckHasEnoughItems( selectedBaseEquipmentModel ) ) {
				uIAdviceCharacterWindow.SetText(GameString.GetString(Message.Common_msg.MSG_COMPO_NOT_ENOUGH_EVOLVE_ITEM) + "\n" + GameString.GetString(Message.Common_msg.MSG_COMPO_GO_QUEST));
				uIAdviceCharacterWindow.Show();
			}
			else if( selectedBaseEquipmentModel.evolvePrice > m_MyModel.money ) {
				uIAdviceCharacterWindow.SetText(GameString.GetString(Message.Common_msg.MSG_COMPO_EVOLVE_COIN_SHORT));
				uIAdviceCharacterWindow.Show();
			}
		} else {
			uIAdviceCharacterWindow.Hide();
		}
	}

	public void RequestEquipmentEvolve(EquipmentModel baseEquipmentModel, Dictionary<ItemModel, int> selectedItems, System.Action<EvolveModel> onRequestCompleted) {

		// Taken from the base equipment before the request and handed to the result menu along
		// with the response.
		bool hasElement = false;
		if(baseEquipmentModel != null) {
			hasElement = baseEquipmentModel.HasUserElement();
		}

		// The connecting indicator stays up until the response arrives, success or error.
		Singleton<GUIManager>.I.DispConnecting(true);

		Dictionary<string,string> options = new Dictionary<string, string>();
		options.Add("token",Singleton<LoginManager>.I.GenerateToken());
		options.Add("baseId",baseEquipmentModel.id.ToString());

		Singleton<HTTPRequest2>.I.RequestAPI<EvolveModel>("/equipment/evolve", options, (EvolveModel evolveModel) => {
			Singleton<GUIManager>.I.DispConnecting(false);

			ErrorCode error = evolveModel.GetErrorCode();
			if(error != ErrorCode.NONE) {
				// Any error clears the guard so the player can try again.
				isStarting = false;
				Dialog.ErrorDialog(evolveModel, ((ErrorCode errorCode) => {
					// Only an unknown error sends the player back to the title; other errors just
					// show the dialog.
					if(errorCode == ErrorCode.ERR_UNKNOWN) {
						ReturnTitle();
					}
				}));
				return;
			}

			// The result menu gets the response, the base equipment, a clone of the character list
			// and the element flag before the local caches change.
			Menu_GouseiMain menuGouseiMain = GUIManager.GetMenu<Menu_GouseiMain>();
			menuGouseiMain.m_EvolveModel = evolveModel;
			menuGouseiMain.BaseEquipment = baseEquipmentModel;
			menuGouseiMain.CharaModels = m_CharaModels.Clone();
			menuGouseiMain.EvolveBaseHasElement = hasElement;

			//で、キャッシュする
			m_MyModel = evolveModel.my;
			// Money and the other user values come from the response, and the cache is updated to
			// match.
			Singleton<LocalCacheManager>.I.My.Update(new UserMyModel(evolveModel.my));

			// The evolved equipment takes the base equipment's slot; when the base id is not in
			// the list, neither the list nor the cache is changed.
			int updateEquipmentIndex = m_EquipmentsModel.equipments.FindIndex(e=>e.id == baseEquipmentModel.id);
			if(updateEquipmentIndex != -1) {
				m_EquipmentsModel.equipments[updateEquipmentIndex] = evolveModel.evolve;
				Singleton<LocalCacheManager>.I.Equipments.Update(m_EquipmentsModel);
			}

			//アイテムはマイナスをしてキャッシュする
			foreach(ItemModel selectedItem in selectedItems.Keys) {
				int itemCount = selectedItems[selectedItem];
				m_ItemModels.items.Find(c => c.id == selectedItem.id).count -= itemCount;
			}
			Singleton<LocalCacheManager>.I.Items.Update(m_ItemModels);

			// Only when the response includes a character is that character's entry replaced and
			// the character cache saved.
			if(evolveModel.chara != null) {
				// 結果画面表示時にエラー落ちするのでここで更新してみる
				int updateCharaIndex = m_CharaModels.charas.FindIndex(c => c.charaId == evolveModel.chara.charaId);
				m_CharaModels.charas[updateCharaIndex] = evolveModel.chara;
				Singleton<LocalCacheManager>.I.UserChara.Update(m_CharaModels);
			}


			// The continuation runs after all caches are updated; the achievement in the response
			// is unlocked afterwards.
			if(onRequestCompleted != null)
				onRequestCompleted(evolveModel);

			NetworkNative.unlockAchievement(evolveModel.achievement);
		}, null, false);
	}

	/// <summary>
	/// アセットバンドルの読み込み
	/// </summary>
	/// <param name="charaModels"></param>
	/// <param name="equipmentModel"></param>
	/// <param name="onLoadCompleted"></param>
	private void RequestAssetBundles(CharaModels charaModels, EquipmentModel equipmentModel, System.Action<CharaModel> onLoadCompleted) {

		// Picks the display character by the evolved equipment's gender and puts the evolved piece
		// into the matching slot, so its model is among those loaded.
		CharaModel displayChara = charaModels.GetCharaForEquipmentDetail( (GENDER)equipmentModel.gender );

		switch(equipmentModel.GetEquipmentType()) {
			case EQUIPMENT_TYPE.WEAPON:
				displayChara.weapon = equipmentModel.ToWeaponModel();
				break;
			case EQUIPMENT_TYPE.HEAD:
				displayChara.head = equipmentModel.ToHeadModel();
				break;
			case EQUIPMENT_TYPE.BODY:
				displayChara.body = equipmentModel.ToBodyModel();
				break;
		}

		string weaponAssetBundlePath = displayChara.GetWeaponModelPath();
		string headAssetBundlePath = displayChara.GetHeadModelPath();
		string bodyAssetBundlePath = displayChara.GetBodyModelPath();

		List<LoadCommand> commands = new List<LoadCommand>();
		// Only non-empty model paths become load commands, each with that part's model version.
		if(!string.IsNullOrEmpty(weaponAssetBundlePath)) { commands.Add(new LoadCommand(weaponAssetBundlePath, displayChara.weapon.modelVersion)); }
		if(!string.IsNullOrEmpty(headAssetBundlePath)) { commands.Add(new LoadCommand(headAssetBundlePath, displayChara.head.modelVersion)); }
		if(!string.IsNullOrEmpty(bodyAssetBundlePath)) { commands.Add(new LoadCommand(bodyAssetBundlePath, displayChara.body.modelVersion)); }

		Singleton<ResourceManager>.I.Load(commands, (dic) => {
			// A null result means the load failed; the completion callback is then never called
			// and isStarting is cleared.
			if(dic == null) {
				isStarting = false;
				Dialog.ErrorDialog(Message.error_msg.ERR_UNKNOWN);
				return;
			}

			if(onLoadCompleted != null)
				onLoadCompleted(displayChara);
		});
	}

	private void GoMenuShaker(EquipmentModel baseEquipmentModel,Dictionary<ItemModel, int> selectedItems, EvolveModel evolveModel) {
		Close("None");

		Menu_GouseiShaker menuGouseiShaker = GUIManager.GetMenu<Menu_GouseiShaker>();
		menuGouseiShaker.SetBaseEquipmentModel( baseEquipmentModel );
		menuGouseiShaker.SetSelectedItems( selectedItems );
		menuGouseiShaker.SetGouseiMode( GOUSEI_MODE.EVOLVE );

		Singleton<GUIBgManager>.I.Transition( this, menuGouseiShaker,
		() => {
			GUIManager.CloseFooter();

			if(Singleton<UITutorialManager>.I.Current != null) {
				Singleton<UITutorialManager>.I.CacheTalk.gameObject.SetActive(false);
			}
		},
		() => {} );
	}

	/// <summary>
	/// 装備一覧を取得し、スクロールビューにセットする
	/// </summary>
	private void SetupShinkaEquipmentScrollView( EquipmentsModel equipmentModels, ItemModels itemModels, CharaModels charaModels ) {
		// Only equipment with a next stage goes into the list, and each entry gets its own
		// material progress.
		List<EquipmentModel> comboRequiredEquipmentModels = new List<EquipmentModel>();
		Dictionary<EquipmentModel,float> progressions = new Dictionary<EquipmentModel, float>();

		foreach( EquipmentModel equip in equipmentModels.equipments ) {

			if(equip.nextEquipment == null)
				continue;

			// 進化モードで表示する装備一覧
			comboRequiredEquipmentModels.Add( equip );

			var progression = CalculateProgression( equip, itemModels );

			progressions.Add( equip, progression );
		}

		ShinkaEquipmentScrollView shinkaEquipmentScrollView = shinkaEquipmentScrollViewLocator.GetInstance<ShinkaEquipmentScrollView>();
		shinkaEquipmentScrollView.SetEquipments( comboRequiredEquipmentModels, progressions, this, charaModels );
		// Removing the handler first keeps exactly one subscription, even though ShowViews runs
		// this on every open.
		shinkaEquipmentScrollView.BaseEquipmentSelected -= OnBaseEquipmentSelected;
		shinkaEquipmentScrollView.BaseEquipmentSelected += OnBaseEquipmentSelected;
		shinkaEquipmentScrollView.ResizeViews();
		shinkaEquipmentScrollView.UpdateClipper();
	}

	/// <summary>
	/// 素材アイテムをフレームに飛ばすように設定する
	/// </summary>
	private void SetItemsToScale( Dictionary<ItemModel, int> itemList ) {
		// Puts each consumed material on the scale with the count the evolve needed.
		foreach( ItemModel item in itemList.Keys ) {
			int itemCount = itemList[item];

			GouseiItemSelectionScale itemsSelectionScale = itemsSelectionScaleLocator.GetInstance<GouseiItemSelectionScale>();
			itemsSelectionScale.SetItem( item, itemCount, false );
		}
	}

	/// <summary>
	/// パースペクティブカメラの有効化
	/// </summary>
	private void EnablePerspectiveCamera(bool enable) {

		// Exactly one of the two cameras is on after this: the menu camera when enable is true,
		// the GUI perspective camera otherwise.
		perspectiveCameraLocator.camera.enabled = enable;
		Singleton<GUIManager>.I.GUIPerspectiveCamera.enabled = !enable;
	}

	/// <summary>
	/// 必要素材の取得状況をパーセンテージにして返す
	/// </summary>
	/// <param name="equipmentModel"></param>
	/// <returns></returns>
	private float CalculateProgression( EquipmentModel equipmentModel, ItemModels itemModels ) {

		// Counts owned units per material, capped at what that material needs, over the total
		// needed. For example, need 3 have 5 gives 3 and need 2 have 0 gives 0, so 3/5 = 0.6.
		int totalNecessaryCount = 0;
		int totalAcquiredCount = 0;
		foreach( EvolveMaterialModel necessaryItem in equipmentModel.evolveMaterials ) {
			totalNecessaryCount += necessaryItem.count;

			ItemModel itemModel = itemModels.items.Find( e => e.id == necessaryItem.id );
			// An item the player does not own adds to the amount needed but not to the amount
			// owned.
			if( itemModel == null )
				continue;

			totalAcquiredCount += Mathf.Min( itemModel.count, necessaryItem.count );
		}

		// With no materials to divide by, an error is logged and 0 is returned instead of dividing
		// by zero.
		if( totalNecessaryCount == 0 ) {
			Debug.LogError( "totalNecessaryCount is zero. " + equipmentModel.name + " might not be able to evolve." );
			return 0;
		}

		// Clamped to 0..1 for the progress display.
		return Mathf.Clamp01( (float)totalAcquiredCount / (float)totalNecessaryCount );
	}

	private bool CheckHasEnoughItems( EquipmentModel equipmentModel ) {

		// Starts true, so equipment with no materials counts as having enough; every material is
		// checked against m_ItemModels, not a passed-in list.
		bool hasEnough = true;
		foreach( EvolveMaterialModel necessaryItem in equipmentModel.evolveMaterials ) {

			ItemModel itemModel = m_ItemModels.items.Find( e => e.id == necessaryItem.id );
			int itemCount = itemModel != null ? itemModel.count : 0;

			// Any single material short of its required count makes the result false.
			if( itemCount < necessaryItem.count ) {
				hasEnough = false;
			}
		}

		return hasEnough;
	}
}
