/*
 * Runs an equipment screen that shows one character at a time. Loading wires the button handlers
 * and then chains three API requests (user, equipment list, character list), caching the results.
 * Opening the screen fills the status window, the three equipment plates, the 3D model and the
 * cost text from the current character. The left and right arrows step through characterIdList:
 * the panels slide out, are refreshed while off screen, and slide back in. The shared flag
 * m_IsOpen blocks most buttons while the element or skills dialog is shown. An equipment change
 * from the change-list menu fetches the data again and keeps the current character.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The five tweened locators (status window, three plates, model) each carry a
/// ToggleTransformTweener that moves them together; every locator's instance is reached through the
/// properties near the end of the class.
/// </summary>
public class Menu_Equipment : EX2D_GUIController
{
	// prefabs
	[SerializeField]
	private PrefabLocator _characterStatusWindowLocator;
	[SerializeField]
	private PrefabLocator _bodySelectionPlateLocator;
	[SerializeField]
	private PrefabLocator _headSelectionPlateLocator;
	[SerializeField]
	private PrefabLocator _weaponSelectionPlateLocator;
	[SerializeField]
	private PrefabLocator _equipmentDetailModelLocator;
	/// <summary>
	/// Resolved by costIconText, which shows the team's total cost against the user's maximum.
	/// </summary>
	[SerializeField]
	private PrefabLocator _costIconTextLocatorLocator;

	// buttons
	[SerializeField]
	private EX2D_Button buttonRightArrow;
	[SerializeField]
	private EX2D_Button buttonLeftArrow;
	[SerializeField]
	private EX2D_Button buttonEquipmentList;
	[SerializeField]
	private EX2D_Button buttonKyoka;
	[SerializeField]
	private EX2D_Button buttonShinka;
	[SerializeField]
	private EX2D_Button buttonDisintegration;
	[SerializeField]
	private EX2D_Button buttonItemList;

	[SerializeField]
	private EX2D_Button buttonRecipe;
	[SerializeField]
	private GameObject m_ElementDialog;

	[SerializeField]
	private PrefabLocator m_ElementSelectLocator;

	[SerializeField]
	private PrefabLocator m_SkillsDialogLocator;
	ScaleOrientationHandler SkillDialogOrientation;

	[SerializeField]
	private EX2D_Button m_ButtonCloseDialog;
	[SerializeField]
	private EX2D_Button m_ButtonElementList;
	[SerializeField]
	private EX2D_Button m_ButtonElementKyoka;
	[SerializeField]
	private EX2D_Button m_ButtonElementEquip;

	/// <summary>
	/// Set at the start of a dialog open or close tween, not when it ends. IsDialogOpen reads it,
	/// most buttons ignore presses while it is true, and the back button closes the dialog instead
	/// of leaving.
	/// </summary>
	private bool m_IsOpen;

	// models
	private MyModel m_MyModel;
	private EquipmentsModel m_EquipmentsModel;
	private CharaModels m_CharaModels;
	/// <summary>
	/// The requested character; it is copied into m_currentCharacterId only when a fetch runs with
	/// initCharaId true.
	/// </summary>
	private int m_initialCharacterId;
	private int m_currentCharacterId;
	/// <summary>
	/// Order used by the arrow buttons; rebuilt only on the initial fetch, so refreshes keep the
	/// order.
	/// </summary>
	private List<int> characterIdList = new List<int>();

	/// <summary>
	/// Stores the id for the next initial fetch. It also moves the home menu's selectedIndex to
	/// this character's position in the cached list, so both screens point at the same character.
	/// That sync is skipped when the home menu or the models are missing.
	/// </summary>
	public void SetInitialCharacterId(int id)
	{
		m_initialCharacterId = id;

		var home = GUIManager.GetMenu<Menu_Home>(false);
		if (home != null && m_CharaModels != null) {
			foreach (CharaModel chara in m_CharaModels.charas) {
				if (chara.charaId == id) {
					var index = m_CharaModels.charas.FindIndex((c) => { return c.Equals(chara); });
					if (index > -1) {
						home.selectedIndex = index;
					}
					break;
				}
			}
		}
	}

	private void Initialize()
	{
		// Runs from LoadAPIData before any data has arrived, so it only wires delegates and tween
		// poses and reads no model.
		characterStatusWindow.Init();

		buttonRightArrow.SetOnPressedDelegate(OnRightButtonPressed);
		buttonLeftArrow.SetOnPressedDelegate(OnLeftButtonPressed);
		buttonEquipmentList.SetOnPressedDelegate(OnButtonEquipmentListPressed);
		buttonKyoka.SetOnPressedDelegate(OnButtonKyokaPressed);
		buttonShinka.SetOnPressedDelegate(OnButtonShinkaPressed);
		buttonDisintegration.SetOnPressedDelegate(OnButtonDisintegrationPressed);
		buttonItemList.SetOnPressedDelegate(OnButtonItemListPressed);
		buttonRecipe.SetOnPressedDelegate(OnButtonRecipePressed);

		m_ButtonCloseDialog.SetOnPressedDelegate(OnButtonCloseDialogPressd);
		m_ButtonElementList.SetOnPressedDelegate(OnButtonElemListPressd);
		m_ButtonElementKyoka.SetOnPressedDelegate(OnButtonElemKyokaPressd);
		m_ButtonElementEquip.SetOnPressedDelegate(OnButtonElemEquipPressd);

		// The element menu reuses the same three handlers as the dialog buttons, so both routes
		// perform the same tutorial check and navigation; the fourth slot is left null.
		ElementMenu.SetPressedDelegate(
			OnButtonElemListPressd,
			OnButtonElemKyokaPressd,
			OnButtonElemEquipPressd,
			null
		);

		// Switches on the locator's object, while UpdateViews hides the dialog instance itself, so
		// these are two separate activation states.
		m_SkillsDialogLocator.gameObject.SetActive(true);

		InitializeTween();
	}

	/// <summary>
	/// Needs m_CharaModels loaded, because GetCurrentCharacter returns null until the character
	/// list arrives.
	/// </summary>
	private void UpdateViews()
	{
		// The window receives the current character, an array of every other character, the team's
		// total cost and the user's maximum cost.
		characterStatusWindow.SetCharacterInfo(GetCurrentCharacter(), m_CharaModels.charas.FindAll(x => x.charaId != GetCurrentCharacter().charaId).ToArray(), m_CharaModels.CalculateTotalCost(null, int.MinValue), m_MyModel.maxCost);
		characterStatusWindow.SetOnPressDelegate((EX2D_Button btn) => {
			OnButtonSkillPressed(btn);
		});
		SkillsDialog.gameObject.SetActive(false);
		SkillsDialog.SetCloseDelegate(OnButtonCloseSkillDialogPressd);
		SkillsDialog.SetEquipmentData(GetCurrentCharacter());

		// Each slot is converted to an EquipmentModel. A non-plain item is then replaced by the
		// entry with the same id from the fetched equipment list.
		EquipmentModel weapon = GetCurrentCharacter().weapon.ToEquipmentModel();
		EquipmentModel head = GetCurrentCharacter().head.ToEquipmentModel();
		EquipmentModel body = GetCurrentCharacter().body.ToEquipmentModel();

		if( !weapon.IsPlain() ){
			weapon = m_EquipmentsModel.equipments.Find(e => { return e.id == GetCurrentCharacter().weapon.ToEquipmentModel().id; });
		}
		if( !head.IsPlain() ){
			head = m_EquipmentsModel.equipments.Find(e => { return e.id == GetCurrentCharacter().head.ToEquipmentModel().id; });
		}
		if( !body.IsPlain() ){
			body = m_EquipmentsModel.equipments.Find(e => { return e.id == GetCurrentCharacter().body.ToEquipmentModel().id; });
		}

		// Each plate's press callback opens the change list for its own slot.
		weaponSelectionPlate.SetEquipmentInfo(weapon, (e) => { OnEquipmentTypeSelected(EQUIPMENT_TYPE.WEAPON); });
		headSelectionPlate.SetEquipmentInfo(head, (e) => { OnEquipmentTypeSelected(EQUIPMENT_TYPE.HEAD); });
		bodySelectionPlate.SetEquipmentInfo(body, (e) => { OnEquipmentTypeSelected(EQUIPMENT_TYPE.BODY); });
		equipmentDetailModel.SetModelInfo(GetCurrentCharacter(), null, null, null, GetCurrentCharacter().weapon.ToWeaponParameter().GetWeaponType());
		equipmentDetailModel.StartLoad(EQUIPMENT_TYPE.HEAD, LayerMaskDef.GUI, (obj) => {});

		costIconText.SetIconIndex(StatusIconIndex.COST);
		// With a total cost of 42 and maxCost of 60, the text reads "42/60".
		costIconText.SetText(m_CharaModels.CalculateTotalCost(null, int.MinValue).ToString() + "/" + m_MyModel.maxCost.ToString());
	}

	private void InitializeTween()
	{
		_characterStatusWindowLocator.GetComponent<ToggleTransformTweener>().Init();
		_weaponSelectionPlateLocator.GetComponent<ToggleTransformTweener>().Init();
		_headSelectionPlateLocator.GetComponent<ToggleTransformTweener>().Init();
		_bodySelectionPlateLocator.GetComponent<ToggleTransformTweener>().Init();
		_equipmentDetailModelLocator.GetComponent<ToggleTransformTweener>().Init();
	}

	private void PlayTweenToRight(System.Action onAnimationFinished)
	{
		PlayTween("Right", onAnimationFinished);
	}

	private void PlayTweenToLeft(System.Action onAnimationFinished)
	{
		PlayTween("Left", onAnimationFinished);
	}

	private void PlayTweenToCenter(System.Action onAnimationFinished)
	{
		PlayTween("Show", onAnimationFinished);
	}

	private void SetToRight()
	{
		SetTweenTransform("Right");
	}

	private void SetToLeft()
	{
		SetTweenTransform("Left");
	}

	/// <summary>
	/// Only the status window's tween reports completion. The other four start the same named tween
	/// with no callback, so onAnimationFinished fires once.
	/// </summary>
	private void PlayTween(string tweenName, System.Action onAnimationFinished)
	{
		_characterStatusWindowLocator.GetComponent<ToggleTransformTweener>().PlayTween(tweenName, (obj) => { onAnimationFinished(); });
		_weaponSelectionPlateLocator.GetComponent<ToggleTransformTweener>().PlayTween(tweenName);
		_headSelectionPlateLocator.GetComponent<ToggleTransformTweener>().PlayTween(tweenName);
		_bodySelectionPlateLocator.GetComponent<ToggleTransformTweener>().PlayTween(tweenName);
		_equipmentDetailModelLocator.GetComponent<ToggleTransformTweener>().PlayTween(tweenName);
	}

	/// <summary>
	/// Snaps every panel to the named pose without animating; the arrow handlers use it to park
	/// panels on the opposite side before sliding them back to the centre.
	/// </summary>
	private void SetTweenTransform(string tweenName)
	{
		_characterStatusWindowLocator.GetComponent<ToggleTransformTweener>().Set(tweenName);
		_weaponSelectionPlateLocator.GetComponent<ToggleTransformTweener>().Set(tweenName);
		_headSelectionPlateLocator.GetComponent<ToggleTransformTweener>().Set(tweenName);
		_bodySelectionPlateLocator.GetComponent<ToggleTransformTweener>().Set(tweenName);
		_equipmentDetailModelLocator.GetComponent<ToggleTransformTweener>().Set(tweenName);
	}

	/// <summary>
	/// Each request starts inside the previous one's callback, so the equipment list is fetched
	/// only after the user data succeeds, and the character list only after that. m_ConnectCount
	/// rises once per call; the success or failure counter rises only at the final step.
	/// </summary>
	private void RequiestAndCacheModels(bool initCharaId = true, System.Action onRequestAPIFinished = null)
	{
		m_ConnectCount++;
		Singleton<HTTPRequest2>.I.RequestAPI<UserMyModel>(
			"/user/my",
			(UserMyModel mymodel) => {
				// A true result has already sent the player back to the title, so the chain stops
				// here.
				if (ReturnTitleWhenErrorOccured(mymodel)) {
					return;
				}
				m_MyModel = mymodel.my;
				Singleton<HTTPRequest2>.I.RequestAPI<EquipmentsModel>(
					"/equipment/list",
					(EquipmentsModel equipments) => {
						if (ReturnTitleWhenErrorOccured(equipments)) {
							return;
						}
						m_EquipmentsModel = equipments;
						Singleton<HTTPRequest2>.I.RequestAPI<CharaModels>(
							"/chara/list",
							(CharaModels chara_model) => {
								// Errors from the character list are handled here instead. An
								// unknown error returns to the title. Otherwise, during a refresh
								// (initCharaId false) the controller that OnEquipmentChanged
								// disabled is enabled again.
								if(chara_model.IsError())
								{
									Dialog.ErrorDialog(
										chara_model,
										delegate(ErrorCode errorCode) {
											switch (errorCode) {
												case ErrorCode.ERR_UNKNOWN:
													ReturnTitle();
													break;
												default:
													if (!initCharaId) {
														ControllerEnabled = true;
													}
													break;
											}
										}
									);
									m_LoadFailedCount++;
									return;
								}

								m_CharaModels = chara_model;
								// Only the initial load resets the current character and the
								// navigation order; refreshes after an equipment change keep both.
								if (initCharaId) {
									m_currentCharacterId = m_initialCharacterId;
									characterIdList = m_CharaModels.charas.ConvertAll<int>(c => c.charaId);
								}
								m_LoadSuccessCount++;

								// キャッシュ
								LocalCacheManager.I.Equipments.Update(m_EquipmentsModel);
								LocalCacheManager.I.UserChara.Update(m_CharaModels);

								// Called only on full success; on any error the chain returns
								// before reaching this.
								if (onRequestAPIFinished != null) {
									onRequestAPIFinished();
								}
							}
						);
					}
				);
			}
		);
	}

	// ---------------------- EX2D_GUIController ---------------------- //

	protected override void LoadAPIData()
	{
		// Delegates and tweens are set up before the requests start, so the screen is wired when
		// data lands.
		Initialize();
		RequiestAndCacheModels();
	}

	protected override void OnLoadedData()
	{
		// Starts with the element dialog hidden and the flag cleared, so buttons are not blocked.
		m_ElementDialog.SetActive(false);
		m_IsOpen = false;
	}

	public override void OnOpened()
	{
		// Frees unused assets before the views and the model are rebuilt.
		Resources.UnloadUnusedAssets();
		base.OnOpened();
		UpdateViews();
		PlayTweenToCenter(()=>{});
		GUIManager.GetMenu<Menu_Face>(false).Open("None");
		GUIManager.GetMenu<Menu_Title>(false).Open("None");
		GUIManager.OpenFooter(this, OnEscape, GoHome);
		GUIManager.SetFooterKey("Equipment");

		// A tutorial state check runs only when no tutorial step is already active.
		if (UITutorialManager.I.Current == null) {
			UITutorialManager.I.CheckUserState(this);
		}
		UITutorialManager.I.OpenTutObjects(this);
	}

	public override void OnClosed()
	{
		base.OnClosed();
	}

	// NOTE: ボタンに対して処理を決める
	public override void OnButtonPressed(EX2D_Button iButton)
	{
		switch (iButton.name) {
		}
	}

	// NOTE: タッチしたら処理を決める
	protected override bool OnTouchBegan(Vector3 inputPosition)
	{
		return true;
	}

	/// <summary>
	/// While a dialog is open, drags scroll the skills dialog; while the element menu is active,
	/// nothing rotates.
	/// </summary>
	protected override bool OnTouchMoved(Vector3 inputPosition, Vector3 deltaPosition)
	{
		if (IsDialogOpen) {
			SkillsDialog.Scroll(inputPosition, deltaPosition);
			return base.OnTouchMoved(inputPosition, deltaPosition);
		}
		if (ElementMenu.IsActive) {
			return base.OnTouchMoved(inputPosition, deltaPosition);
		}
		// Drags whose squared length is under 5 (a length under about 2.24) are ignored.
		if (deltaPosition.sqrMagnitude < 5) {
			return false;
		}
		// Rotates the model about world up by minus the horizontal delta, so a drag of x = 10
		// turns it -10 degrees.
		_equipmentDetailModelLocator.transform.Rotate(Vector3.up, deltaPosition.x * -1, Space.World);

		return base.OnTouchMoved(inputPosition, deltaPosition);
	}

	protected override bool OnTouchEnded(Vector3 inputPosition)
	{
		return true;
	}

	public override void OnEscape()
	{
		OnBackButtonPressed();
	}

	/// <summary>
	/// Priority: an active tutorial step blocks back; otherwise an open dialog is closed with its
	/// tween, then the element menu, and only then does the screen go home.
	/// </summary>
	private void OnBackButtonPressed()
	{
		if (UITutorialManager.I != null && UITutorialManager.I.Current != null) {
			return;
		}
		if (IsDialogOpen) {
			if (m_ElementDialog.activeSelf) {
				TweenElementDialog(false, delegate() { m_ElementDialog.SetActive(false); });
			}
			else if (SkillsDialog.gameObject.activeSelf) {
				TweenSkillsDialog(false, delegate() { SkillsDialog.gameObject.SetActive(false); });
			}
			return;
		}
		if (ElementMenu.IsActive) {
			ElementMenu.Close();
			return;
		}
		GoHome();
	}

	public override void OnOrientationChanged(OrientationManager.Orientation orientation)
	{
		base.OnOrientationChanged(orientation);
	}

	// ---------------------- //

	private void OnEquipmentTypeSelected(EQUIPMENT_TYPE equipmentType)
	{
		var menu = GUIManager.GetMenu<Menu_EquipmentChangeList>(false);

		// During a tutorial, a press continues only if the tutorial targets this menu and the slot
		// matches its expected button (body or head). The weapon slot and any mismatch return
		// without opening.
		if (UITutorialManager.I.Current != null) {
			if (UITutorialManager.I.IsMatchMenu(GetType(), string.Empty)) {
				if (equipmentType == EQUIPMENT_TYPE.BODY && UITutorialManager.I.IsMatchButton("BodyListItemEquipment")) {
					UITutorialManager.I.Next();
				}
				else if (equipmentType == EQUIPMENT_TYPE.HEAD && UITutorialManager.I.IsMatchButton("HeadListItemEquipment")) {
					UITutorialManager.I.Next();
				}
				else {
					return;
				}
				menu.IsInEquipmentTutorial = true;
			}
			else {
				menu.IsInEquipmentTutorial = false;
				return;
			}
		}

		menu.SetSelectionInfo(equipmentType, GetCurrentCharacter());
		// Removing before adding keeps exactly one subscription, however often the list is opened.
		menu.EquipmentChanged -= OnEquipmentChanged;
		menu.EquipmentChanged += OnEquipmentChanged;
		// Restores this screen's footer when the list closes.
		menu.OnCloseCallback = () => GUIManager.OpenFooter(this, OnEscape, GoHome);
		menu.OpenPanel();
	}

	private void OnEquipmentChanged()
	{
		var equipmentChangeList = GUIManager.GetMenu<Menu_EquipmentChangeList>(false);

		equipmentChangeList.CloseEquipmentChangeList();
		// Input stays off during the refetch. initCharaId false keeps the current character and
		// order, and the controller is re-enabled once the views are rebuilt.
		ControllerEnabled = false;

		RequiestAndCacheModels(initCharaId: false, onRequestAPIFinished: () => {
			UpdateViews();
			ControllerEnabled = true;

			
			var menu = GUIManager.GetMenu<Menu_EquipmentChangeList>(false);

			// 設定台の装着時チュートリアルチェック
			if (UITutorialManager.I.Current != null &&
				UITutorialManager.I.IsMatchMenu(menu.GetType(), string.Empty) &&
				UITutorialManager.I.IsMatchButton(UITutorialManager.I.Current.targetButtonName)) {
				UITutorialManager.I.Next();
				// The equip tutorial flag is set only if it is not already on.
				if (!LoginManager.I.CheckTutorial(TUTORIAL_FLAG.EQUIP)) {
					LoginManager.I.SetTutorialOn(TUTORIAL_FLAG.EQUIP);
				}
			}
			
		});
	}

	/// <summary>
	/// Order matters: choose the next id, sync the home menu, slide out to the right, refresh while
	/// off screen, snap to the left, then slide to the centre, so the new character enters from the
	/// opposite side.
	/// </summary>
	private void OnRightButtonPressed(EX2D_Button btn)
	{
		SetNextCharacterId();
		SetInitialCharacterId(m_currentCharacterId);
		PlayTweenToRight(()=> {
			UpdateViews();
			SetToLeft();
			PlayTweenToCenter(()=>{});
		});
	}

	private void OnLeftButtonPressed(EX2D_Button btn)
	{
		SetPreviousCharacterId();
		SetInitialCharacterId(m_currentCharacterId);
		PlayTweenToLeft(()=> {
			UpdateViews();
			SetToRight();
			PlayTweenToCenter(()=>{});
		});
	}

	/// <summary>
	/// Unity adds "(Clone)" to instantiated objects, so a button named "X(Clone)" is checked as
	/// "X".
	/// </summary>
	private bool CheckTutorialButton( string name )
	{
		return UITutorialManager.I.CheckTutorialButton(this, name.Replace("(Clone)", string.Empty));
	}

	// 一覧
	private void OnButtonEquipmentListPressed(EX2D_Button btn)
	{
		if (!CheckTutorialButton(btn.name)) {
			return;
		}
		if (IsDialogOpen) {
			return;
		}
		GoMenu<Menu_EquipmentList>();
	}

	// 強化
	private void OnButtonKyokaPressed(EX2D_Button btn)
	{
		// Unlike its sibling handlers, this one ignores IsDialogOpen and advances the tutorial
		// when this button is the current target.
		bool isMatched = CheckTutorialButton(btn.name);
		if (!isMatched) {
			return;
		}
		if (UITutorialManager.I.IsMatchButton(btn.name)) {
			UITutorialManager.I.Next();
		}
		GoMenu<Menu_Kyoka>();
	}

	// 進化
	private void OnButtonShinkaPressed(EX2D_Button btn)
	{
		if (!CheckTutorialButton(btn.name)) {
			return;
		}
		if (IsDialogOpen) {
			return;
		}
		GoMenu<Menu_Shinka>();
	}

	// 分解
	private void OnButtonDisintegrationPressed(EX2D_Button btn)
	{
		if (!CheckTutorialButton(btn.name)) {
			return;
		}
		if (IsDialogOpen) {
			return;
		}
		GoMenu<Menu_DisintMulti>();
	}

	// アイテムを使用
	private void OnButtonItemListPressed(EX2D_Button btn)
	{
		if (!CheckTutorialButton(btn.name)) {
			return;
		}
		if (IsDialogOpen) {
			return;
		}
		GoMenu<Menu_ItemList>();
	}

	// 素材
	private void OnButtonRecipePressed(EX2D_Button btn)
	{
		if (!CheckTutorialButton(btn.name)) {
			return;
		}
		if (IsDialogOpen) {
			return;
		}
		ElementMenu.Open();
	}

	private void OnButtonCloseDialogPressd(EX2D_Button btn)
	{
		if (!CheckTutorialButton(btn.name)) {
			return;
		}
		ElementMenu.Close();
	}

	private void OnButtonSkillPressed(EX2D_Button btn)
	{
		if (!CheckTutorialButton(btn.name)) {
			return;
		}
		if (IsDialogOpen) {
			return;
		}
		SkillsDialog.gameObject.SetActive(true);
		SkillsDialog.SetParentGUIController(this);
		TweenSkillsDialog(true, () => {});
	}

	private void OnButtonCloseSkillDialogPressd(EX2D_Button btn)
	{
		if (!CheckTutorialButton(btn.name)) {
			return;
		}
		TweenSkillsDialog(false, () => { SkillsDialog.gameObject.SetActive(false); });
	}

	private void OnButtonElemListPressd(EX2D_Button btn)
	{
		if (!CheckTutorialButton(btn.name)) {
			return;
		}
		GoMenu<Menu_ElementList>();
	}
	private void OnButtonElemKyokaPressd(EX2D_Button btn)
	{
		if (!CheckTutorialButton(btn.name)) {
			return;
		}
		GoMenu<Menu_ElementKyoka>();
	}
	private void OnButtonElemEquipPressd(EX2D_Button btn)
	{
		if (!CheckTutorialButton(btn.name)) {
			return;
		}
		GoMenu<Menu_ElementEquip>();
	}

	/// <summary>
	/// Scales x and y from 0 to 1 on open, or from 1 to 0 on close, over 0.3 s; z stays at 1. Stop
	/// cancels a tween that is still running so two tweens don't fight, and closing callers hide
	/// the dialog in onComplete.
	/// </summary>
	private void TweenElementDialog(bool isOpen, System.Action onComplete)
	{
		var startScale = isOpen ? Vector3.zero : Vector3.one;
		var endScale = isOpen ? Vector3.one :  Vector3.zero;
		startScale.z = 1;
		endScale.z = 1;
		m_ElementDialog.SetActive(true);
		m_ElementDialog.transform.localScale = startScale;
		m_IsOpen = isOpen;
		iTween.Stop(m_ElementDialog);
		iTween.ScaleTo(m_ElementDialog, iTween.Hash(
			"scale", endScale,
			"islocal", true,
			"easetype", iTween.EaseType.easeInOutQuart,
			"time", 0.3f,
			"oncomplete", new System.Action(() => { if (onComplete != null) onComplete(); })
		));
	}

	/// <summary>
	/// Collapses to 0.01 instead of 0. OnUpdateTween runs on every frame of the tween and again at
	/// the end. Opening re-applies the orientation and dims the plate names to grey (0.3); closing
	/// restores white.
	/// </summary>
	private void TweenSkillsDialog(bool isOpen, System.Action onComplete)
	{
		var startScale = isOpen ? Vector3.one * 1e-2f : Vector3.one;
		var endScale = isOpen ? Vector3.one : Vector3.one * 1e-2f;
		startScale.z = 1;
		endScale.z = 1;
		SkillsDialog.gameObject.SetActive(true);
		SkillsDialog.transform.localScale = startScale;
		if (isOpen) {
			OnOrientationChanged(OrientationManager.I.CurrentMode);
			SetEquipNameColor(new Color(0.3f, 0.3f, 0.3f));
		}
		else {
			SetEquipNameColor(Color.white);
		}
		m_IsOpen = isOpen;
		iTween.Stop(SkillsDialog.gameObject);
		iTween.ScaleTo(SkillsDialog.gameObject, iTween.Hash(
			"scale", endScale,
			"islocal", true,
			"easetype", iTween.EaseType.easeInOutQuart,
			"time", 0.3f,
			"oncomplete", new System.Action(() => { SkillsDialog.OnUpdateTween(); if (onComplete != null) onComplete(); }),
			"onupdate", new System.Action(() => { SkillsDialog.OnUpdateTween(); })
		));
	}

	private void SetEquipNameColor(Color color)
	{
		weaponSelectionPlate.TextEquipmentName.color = color;
		headSelectionPlate.TextEquipmentName.color = color;
		bodySelectionPlate.TextEquipmentName.color = color;
	}

	/// <summary>
	/// Every call in this class uses the default "bg_party" background.
	/// </summary>
	private void GoMenu<T>(string bgName = "bg_party") where T : EX2D_GUIController
	{
		EX2D_GUIController menu = GUIManager.GetMenu<T>(false);

		GUIBgManager.I.Transition(this, menu, null, null, bgName);
	}

	private void GoHome()
	{
		ControllerEnabled = false;
		// Input is disabled first; after ShowHome completes, memory is collected and the element
		// menu objects are reset.
		ShowHome(() => {
			// メモリがやばいので
			GC.Collect();

			ElementMenu.ResetObjects();
		});
	}

	// ---------------------- Properties ---------------------- //

	private EquipmentCharacterStatusWindow characterStatusWindow { get { return _characterStatusWindowLocator.GetInstance<EquipmentCharacterStatusWindow>(); } }
	/// <summary>
	/// These properties look up their instance through the locator on every access instead of
	/// caching it.
	/// </summary>
	private EquipmentSelectionPlate bodySelectionPlate { get { return _bodySelectionPlateLocator.GetInstance<EquipmentSelectionPlate>(); } }
	private EquipmentSelectionPlate headSelectionPlate { get { return _headSelectionPlateLocator.GetInstance<EquipmentSelectionPlate>(); } }
	private EquipmentSelectionPlate weaponSelectionPlate { get { return _weaponSelectionPlateLocator.GetInstance<EquipmentSelectionPlate>(); } }
	private EquipmentDetailModel equipmentDetailModel { get { return _equipmentDetailModelLocator.GetInstance<EquipmentDetailModel>(); } }
	private EquipmentStatusIconText costIconText { get { return _costIconTextLocatorLocator.GetInstance<EquipmentStatusIconText>(); } }
	private ElementMenuSelectDialog ElementMenu { get { return m_ElementSelectLocator.GetInstance<ElementMenuSelectDialog>(); } }
	private EquipmentSkillsDialog SkillsDialog { get { return m_SkillsDialogLocator.GetInstance<EquipmentSkillsDialog>(); } }
	private bool IsDialogOpen { get { return m_IsOpen; } }

	// ---------------------- Util ---------------------- //

	private void SetNextCharacterId()
	{
		// Wraps around: with 3 ids and the current one at index 2, (2+1)%3 gives 0, the first. An
		// id missing from the list gives -1, which also lands on 0.
		var index = characterIdList.FindIndex((int id) => { return id == m_currentCharacterId; });
		m_currentCharacterId = characterIdList[(index + 1) % characterIdList.Count];
	}

	private void SetPreviousCharacterId()
	{
		var index = characterIdList.FindIndex((int id) => { return id == m_currentCharacterId; });
		// Index 0 wraps to Count-1; a missing id gives -2, which is also sent to the last.
		var prevIndex = index - 1;
		if (prevIndex < 0) {
			prevIndex = characterIdList.Count - 1;
		}
		m_currentCharacterId = characterIdList[prevIndex];
	}

	private CharaModel GetCurrentCharacter()
	{
		// Returns null until the character list has loaded.
		if (m_CharaModels == null) {
			return null;
		}
		var chara = m_CharaModels.charas.Find((CharaModel e) => { return e.charaId == m_currentCharacterId; });
		// If the current id is not in the fetched list, the first character is used and the id is
		// reset to characterIdList[0].
		if (chara == null) {
			m_currentCharacterId = characterIdList[0];
			chara = m_CharaModels.charas[0];
		}
		return chara;
	}
}
