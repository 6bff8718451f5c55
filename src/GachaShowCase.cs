/*
 * Runs a gacha showcase panel that groups equipment into ad entries, cycles through them on a
 * timer or a button press, and shows the current item in an info pane and on mannequin detail
 * models. SetEquipmentsForAds builds adDefinitions and stores the CharaModels that ShowAdModel
 * needs. SetEquipmentsForList fills the equipment list, and SetButtonCallbackObject wires the
 * buttons. StartOpen then shows the display objects and starts UpdateAdCoroutine, which shares the
 * index fields with the next-equipment button handler. Child components are looked up by type and
 * GameObject name under displayObjectsRoot, and Width and Height switch to the open size while the
 * list is shown.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GachaShowCase : MonoBehaviour {

	/// <summary>
	/// One ad entry: a single weapon, a single head or body piece, or a head and body pair of equal
	/// gender.
	/// </summary>
	public class AdDefinition {

		public enum AD_TYPE {
			WEAPON,
			HEAD_BODY
		};

		/// <summary>
		/// TrueForAll is true for an empty list, so an entry with no equipment also reports WEAPON.
		/// </summary>
		public AD_TYPE Type {
			get {
				bool isAllWeapon = equipments.TrueForAll((EquipmentModel e) => {
					return e.GetEquipmentType() == EQUIPMENT_TYPE.WEAPON;
				});

				if(isAllWeapon) {
					return AD_TYPE.WEAPON;
				}
				else {
					return AD_TYPE.HEAD_BODY;
				}
			}
		}

		/// <summary>
		/// Head wins over Body when both exist; a weapon-only entry yields UNKNOWN.
		/// </summary>
		public GENDER Gender {
			get {
				if(Head != null) {
					return (GENDER)Head.gender;
				}
				if(Body != null) {
					return (GENDER)Body.gender;
				}
				return GENDER.UNKNOWN;
			}
		}

		/// <summary>
		/// Find returns the first matching piece, or null when the entry has none.
		/// </summary>
		public EquipmentModel Weapon {
			get {
				return equipments.Find((EquipmentModel e) => {
					return e.GetEquipmentType() == EQUIPMENT_TYPE.WEAPON;
				});
			}
		}

		public EquipmentModel Head {
			get {
				return equipments.Find((EquipmentModel e) => {
					return e.GetEquipmentType() == EQUIPMENT_TYPE.HEAD;
				});
			}
		}

		public EquipmentModel Body {
			get {
				return equipments.Find((EquipmentModel e) => {
					return e.GetEquipmentType() == EQUIPMENT_TYPE.BODY;
				});
			}
		}

		public List<EquipmentModel> equipments = new List<EquipmentModel>();

		/// <summary>
		/// Walks the list once. For example [HEAD m, BODY m, WEAPON] gives [HEAD+BODY], [WEAPON],
		/// while [HEAD m, HEAD f, BODY f] gives three single entries, because HEAD f is consumed as
		/// the partner candidate and is not re-examined against BODY f. Items of any other type are
		/// skipped when met at the top of the loop.
		/// </summary>
		public static List<AdDefinition> CreateDefinitionsFromEquipments(List<EquipmentModel> equipments) {
			List<AdDefinition> definitions = new List<AdDefinition>();
			using(var iter = equipments.GetEnumerator()) {
				while(iter.MoveNext()) {
					EquipmentModel equipment = iter.Current;
					EQUIPMENT_TYPE type = equipment.GetEquipmentType();
					if(type == EQUIPMENT_TYPE.WEAPON) {
						AdDefinition ad = new AdDefinition();
						ad.equipments = new List<EquipmentModel> { equipment };
						definitions.Add(ad);
					}
					else if( type == EQUIPMENT_TYPE.HEAD ||
						type == EQUIPMENT_TYPE.BODY ){
							AdDefinition ad = new AdDefinition();
							ad.equipments = new List<EquipmentModel> { equipment };
							// Advancing the shared enumerator consumes the partner, so the outer
							// loop does not visit it again.
							if(iter.MoveNext()) {
								var nextEquipment = iter.Current;
								var nextType = nextEquipment.GetEquipmentType();
								bool isHeadBodySet = ( (type == EQUIPMENT_TYPE.HEAD && nextType == EQUIPMENT_TYPE.BODY )||
									( type == EQUIPMENT_TYPE.BODY && nextType == EQUIPMENT_TYPE.HEAD )) &&
									(equipment.gender == nextEquipment.gender);
									if(isHeadBodySet) {
									ad.equipments.Add(nextEquipment);
									definitions.Add(ad);
								}
								else {
									// A rejected partner still gets its own entry, whatever its
									// type.
									definitions.Add(ad);
									AdDefinition nextAd = new AdDefinition();
									nextAd.equipments = new List<EquipmentModel> { nextEquipment };
									definitions.Add(nextAd);
								}
							}
							else {
								definitions.Add(ad);
							}
						}
				}
			}
			return definitions;
		}
	}

	/// <summary>
	/// Seconds between automatic advances in UpdateAdCoroutine.
	/// </summary>
	[SerializeField] float changeAdInterval = 3.0f;
	[SerializeField] bool useAdWindow = true;

	public List<GachaDisplayStandStepDefinition> displayStandStepDefinitions;
	[SerializeField]
	GameObject displayObjectsRoot;
	[SerializeField]
	GachaShowCaseEquipmentInfoPane infoPaneWith1Item;
	[SerializeField]
	GachaShowCaseEquipmentInfoPane infoPaneWith2Item;

	[SerializeField]
	Transform gachaDisplayCarLocator;
	[SerializeField]
	Transform showCaseCenterPosition;

	/// <summary>
	/// Closed and open extents returned by Width and Height and drawn as gizmos.
	/// </summary>
	[SerializeField]
	int _width;
	[SerializeField]
	int _height;
	[SerializeField]
	int _openWidth;
	[SerializeField]
	int _openHeight;

	GachaShowCaseDisplayObject[] _displayObjects;
	EquipmentDetailModel[] _equipmentDetailModels;
	EX2D_Button[] _buttons;
	GachaEquipmentListDisplay _gachaEquipmentListDisplay;
	TextMesh _textGemOwnValue;
	ToggleTransformTweener _equipmentListPositionTween;
	ToggleColorTweener _equipmentListColorTween;
	ToggleColorTweener[] _viewAllButtonColorTweens;
	EX2D_Button _buttonNextEquipment;

	/// <summary>
	/// Index into adDefinitions; both UpdateAdCoroutine and StartOpen check it against the list
	/// count before use.
	/// </summary>
	int currentAdDefinitionIndex = 0;
	/// <summary>
	/// Index into the current entry's equipments; it can temporarily run past the end until
	/// UpdateAdCoroutine wraps it.
	/// </summary>
	int currentAdEquipmentIndex = 0;
	/// <summary>
	/// The equipment index last shown, so the info pane is refreshed only when the index changes.
	/// </summary>
	int previousAdEquipmentIndex = 0;

	/// <summary>
	/// Reset on every advance, timed or by button, so a manual press restarts the interval.
	/// </summary>
	float elapsedTimeFromPreviousAdChanged = 0.0f;

	List<AdDefinition> adDefinitions = null;

	int m_OwnGem = 0;

	CharaModels charaModels = null;

	bool m_IsEquipmentListOpen = false;


	/// <summary>
	/// Pushes the stored gem count to the text every frame, so SetOwnGemNumber can be called at any
	/// time.
	/// </summary>
	private void LateUpdate() {
		UpdateOwnGemNumber();
	}

	public void SetEquipmentsForAds(List<EquipmentModel> equipmentModels, CharaModels charaModels) {
		// The indexes are not reset here; StartOpen wraps the equipment index and skips display
		// when the entry index is out of range.
		adDefinitions = AdDefinition.CreateDefinitionsFromEquipments(equipmentModels);
		this.charaModels = charaModels;
	}

	public void SetEquipmentsForList(List<EquipmentModel> equipmentModels, Action<EquipmentModel> onEquipmentSelected) {

		gachaEquipmentListDisplay.SetEquipmentsData(equipmentModels, onEquipmentSelected);
		gachaEquipmentListDisplay.GenarateListItems();
		// Leaves the list hidden, matching m_IsEquipmentListOpen starting false.
		gachaEquipmentListDisplay.Hide();

		InitTweens();
	}

	public void SetButtonCallbackObject(GameObject obj) {
		foreach(var button in buttons) {
			button.CallBackClass = obj;
		}

		// Installs the next-equipment handler with no extra callback.
		SetNextEquipmentButtonDelegate(null);
	}

	public void HideWithoutCar() {
		displayObjectsRoot.gameObject.SetActive(false);
		infoPaneWith1Item.gameObject.SetActive(false);
		infoPaneWith2Item.gameObject.SetActive(false);
	}

	/// <summary>
	/// When animated and this object is inactive in the hierarchy, no coroutine can start, so
	/// onFinished is never called. Without animation, objects appear at once and onFinished runs
	/// synchronously.
	/// </summary>
	public void StartOpen(Action onFinished, bool withAnimation = true) {
		displayObjectsRoot.gameObject.SetActive(true);
		if (withAnimation) {
			if (gameObject.activeInHierarchy) {
				StartCoroutine( OpeningAnimation (onFinished));
			}
		} else {
			foreach (var displayObject in displayObjects) {
				displayObject.Appear (false);
			}
			if (onFinished != null) {
				onFinished ();
			}
		}

		if(adDefinitions != null && adDefinitions.Count > currentAdDefinitionIndex) {
			// Wraps into the entry's range, e.g. index 3 with 2 items becomes 1.
			currentAdEquipmentIndex %= adDefinitions[currentAdDefinitionIndex].equipments.Count;
			ShowInfoPane(adDefinitions[currentAdDefinitionIndex], withAnimation);
			ShowAdModel(adDefinitions[currentAdDefinitionIndex], withAnimation);
		}

		if(gameObject.activeInHierarchy) {
			// StopCoroutine by string only stops coroutines started by string, so both calls use
			// the name; this keeps a second open from running two loops that would each advance
			// the index.
			StopCoroutine("UpdateAdCoroutine");
			StartCoroutine("UpdateAdCoroutine");
		}
	}

	/// <summary>
	/// Waits for the slowest display object, e.g. durations 1.2 and 0.8 give a 1.2 second wait.
	/// </summary>
	IEnumerator OpeningAnimation (Action onFinished) {
		float totalDuration = 0;

		foreach (var displayObject in displayObjects) {
			displayObject.gameObject.SetActive (true);
			displayObject.tweenCenterPosition = showCaseCenterPosition;
			displayObject.Appear (true);

			if (displayObject.Duration > totalDuration) {
				totalDuration = displayObject.Duration;
			}
		}
		yield return new WaitForSeconds (totalDuration);

		if (onFinished != null) {
			onFinished ();
		}
	}

	void ShowInfoPane(AdDefinition adDefinition, bool withTween) {
		// Reads currentAdEquipmentIndex, so callers must have it in range for this entry.
		var equipment = adDefinition.equipments [currentAdEquipmentIndex];
		infoPaneWith1Item.gameObject.SetActive(true);
		infoPaneWith2Item.gameObject.SetActive(false);
		infoPaneWith1Item.SetItems (new List<EquipmentModel> { equipment }, new List<EQUIPMENT_TYPE> { equipment.GetEquipmentType () });
		if(withTween) {
			// The show tween starts only after the hide tween finishes, giving an out-then-in
			// swap.
			infoPaneWith1Item.HideTween(obj => {
				infoPaneWith1Item.ShowTween();
			});
		}
	}

	/// <summary>
	/// Reloads every detail model with a mannequin of the entry's gender, the entry's weapon, head
	/// and body parts, and a weapon type of NONE when there is no weapon.
	/// </summary>
	void ShowAdModel(AdDefinition adDefinition, bool withTween) {
		foreach(EquipmentDetailModel detailModel in equipmentDetailModels) {
			EquipmentModel weaponModel = adDefinition.Weapon;
			EquipmentModel headModel = adDefinition.Head;
			EquipmentModel bodyModel = adDefinition.Body;

			detailModel.Init();
			detailModel.SetModelInfo(CharaModel.GetMannequinModel(adDefinition.Gender, charaModels),
				weaponModel == null ? null : weaponModel.ToWeaponModel(),
				headModel == null ? null : headModel.ToHeadModel(),
				bodyModel == null ? null : bodyModel.ToBodyModel(),
				weaponModel == null ? WeaponParameter.TYPE.NONE : weaponModel.ToWeaponModel().ToWeaponParameter().GetWeaponType());

			EQUIPMENT_TYPE defaultType= EQUIPMENT_TYPE.UNKNOWN;

			switch(adDefinition.Type) {
			case AdDefinition.AD_TYPE.WEAPON:
				defaultType = EQUIPMENT_TYPE.WEAPON;
				// Weapon entries are tilted by -60 around X and centred at local Y 0.
				detailModel.transform.localRotation = Quaternion.Euler(new Vector3(-60,0,0));
				detailModel.transform.localPosition = detailModel.transform.localPosition.MergeY(0.0f);
				break;
			case AdDefinition.AD_TYPE.HEAD_BODY:
				defaultType = EQUIPMENT_TYPE.BODY;
				detailModel.transform.localRotation = Quaternion.Euler(new Vector3(0,180,0));
				// Dividing by lossyScale.y scales the offset to the model's size; with a lossy Y
				// scale of 2 the local Y becomes -47.5.
				detailModel.transform.localPosition = detailModel.transform.localPosition.MergeY(-95.0f / detailModel.transform.lossyScale.y);
				break;
			}
			detailModel.StartLoad(defaultType, LayerMaskDef.GUI, (GameObject obj) => {});
		}
	}

	/// <summary>
	/// Runs once per frame. It does nothing while the entry index is out of range or when there is
	/// a single entry with at most one item, since then there is nothing to rotate.
	/// </summary>
	IEnumerator UpdateAdCoroutine() {
		while(true) {
			yield return null;

			if(adDefinitions.Count <= currentAdDefinitionIndex) {
				continue;
			}

			var currentDefinition = adDefinitions[currentAdDefinitionIndex];

			if(adDefinitions.Count <= 1 && currentDefinition.equipments.Count <= 1) {
				continue;
			}

			elapsedTimeFromPreviousAdChanged += Time.deltaTime;
			if(elapsedTimeFromPreviousAdChanged > changeAdInterval) {
				currentAdEquipmentIndex++;
				elapsedTimeFromPreviousAdChanged = 0.0f;
			}

			// Nothing has changed since the last refresh, so there is no need to redraw the pane.
			if(currentAdEquipmentIndex == previousAdEquipmentIndex) {
				continue;
			}

			// Past the end of the entry: with entries [W] and [H+B], being at entry 1 with index 2
			// moves to entry 0, index 0. Models reload only on an entry change, because one
			// mannequin already wears both pieces of a pair.
			if(currentDefinition.equipments.Count <= currentAdEquipmentIndex) {
				if(adDefinitions.Count >= 2) {
					currentAdDefinitionIndex = (currentAdDefinitionIndex + 1) % adDefinitions.Count;
					currentAdEquipmentIndex = 0;
					currentDefinition = adDefinitions[currentAdDefinitionIndex];
					ShowAdModel(currentDefinition, true);
				}
				else {
					// A single multi-item entry wraps in place, e.g. index 2 of 2 becomes 0.
					currentAdEquipmentIndex %= currentDefinition.equipments.Count;
				}
			}
			ShowInfoPane(currentDefinition, true);
			previousAdEquipmentIndex = currentAdEquipmentIndex;
		}
	}

	/// <summary>
	/// Matches the button by its GameObject name. A null delegate or missing buttons are ignored,
	/// and an unknown name is logged.
	/// </summary>
	public void SetButtonDelegate(string buttonName, OnButtonPressedDelegate onPressed) {
		if(buttons == null || onPressed == null) {
			return;
		}

		var button = Array.Find(buttons, b => b.name.Equals(buttonName));

		if(button == null) {
			Debug.LogError("[GachaShowCase] " + buttonName + " not exist.");
			return;
		}

		button.SetOnPressedDelegate(onPressed);
	}

	public void SetOwnGemNumber(int ownGem) {
		m_OwnGem = ownGem;
	}

	void UpdateOwnGemNumber() {
		if(textGemOwnValue == null) {
			return;
		}
		textGemOwnValue.text = m_OwnGem.ToString();
	}

	/// <summary>
	/// Each press flips the list state. While the list is open, the next button is disabled and the
	/// detail models are hidden; the callback receives the new state.
	/// </summary>
	public void SetViewAllButtonDelegate(Action<bool> onViewAllButtonPressed = null) {
		SetButtonDelegate("ButtonViewAll", btn => {
			bool isOpen = !m_IsEquipmentListOpen;
			OpenEquipmentList(isOpen);
			EnableButtonNextEquipment(!isOpen);

			foreach(var detailModel in equipmentDetailModels) {
				detailModel.gameObject.SetActive(!isOpen);
			}
			if(onViewAllButtonPressed != null) {
				onViewAllButtonPressed(isOpen);
			}
		});
	}

	void SetNextEquipmentButtonDelegate(Action onNextEquipmentButtonPressed = null) {
		// The name must match the child's GameObject name exactly as written. A press only bumps
		// the index; UpdateAdCoroutine wraps and redraws it on the next frame.
		SetButtonDelegate ("ButtonNextEqiupment", btn => {
			currentAdEquipmentIndex ++;
			elapsedTimeFromPreviousAdChanged = 0.0f;
			if(onNextEquipmentButtonPressed != null) {
				onNextEquipmentButtonPressed();
			}
		});
	}

	/// <summary>
	/// Ignored while inactive, since a coroutine cannot start then; otherwise the change lands one
	/// frame later.
	/// </summary>
	public void EnableButtons(bool enable) {
		if (gameObject.activeInHierarchy == false) {
			return;
		}
		StartCoroutine (EnableButtonsImpl(enable));
	}

	IEnumerator EnableButtonsImpl(bool enable) {
		yield return null;
		foreach(var button in buttons) {
			button.ButtonEnable = enable;
		}
	}

	void OpenEquipmentList(bool open) {
		m_IsEquipmentListOpen = open;
		if(open) {
			// On open, the list is shown only when the color tween finishes; on close, it is
			// hidden first and then the tweens play back.
			PlayTweens("Open", obj => gachaEquipmentListDisplay.Show());
		}
		else {
			gachaEquipmentListDisplay.Hide();
			PlayTweens("Close");
		}
	}

	void EnableButtonNextEquipment(bool enable) {
		if(buttonNextEquipment != null) {
			buttonNextEquipment.ButtonEnable = enable;
		}
	}

	void InitTweens() {
		equipmentListPositionTween.Init();
		equipmentListColorTween.Init();
		foreach(var colorTween in viewAllButtonColorTweens) {
			colorTween.Init();
		}
	}

	/// <summary>
	/// Only equipmentListColorTween reports completion, so onFinished follows that tween's timing.
	/// </summary>
	void PlayTweens(string tweenName, Action<GameObject> onFinished = null) {
		equipmentListPositionTween.PlayTween(tweenName, null);
		equipmentListColorTween.PlayTween(tweenName, onFinished);
		foreach(var colorTween in viewAllButtonColorTweens) {
			colorTween.PlayTween(tweenName, null);
		}
	}

	#region プロパティ
	public Transform ShowCaseCenterPosition {
		get {
			return showCaseCenterPosition;
		}
	}

	public void SetSize(int width, int height, int openWidth, int openHeight) {
		_width = width;
		_height = height;
		_openWidth = openWidth;
		_openHeight = openHeight;
	}

	/// <summary>
	/// Follows the list state, so the reported size changes as soon as OpenEquipmentList runs.
	/// </summary>
	public int Width {
		get {
			if(m_IsEquipmentListOpen) {
				return _openWidth;
			}
			return _width;
		}
	}

	public int Height {
		get {
			if(m_IsEquipmentListOpen) {
				return _openHeight;
			}
			return _height;
		}
	}

	GachaShowCaseDisplayObject[] displayObjects {
		get {
			return CollectChildren(_displayObjects);
		}
	}

	EquipmentDetailModel[] equipmentDetailModels {
		get {
			return CollectChildren(_equipmentDetailModels);
		}
	}

	EX2D_Button[] buttons {
		get {
			return CollectChildren(_buttons);
		}
	}

	GachaEquipmentListDisplay gachaEquipmentListDisplay {
		get {
			return FindInChildren(_gachaEquipmentListDisplay, "GachaEquipmentListDisplay");
		}
	}

	TextMesh textGemOwnValue {
		get {
			return FindInChildren(_textGemOwnValue, "TextOwnGemValue");
		}
	}

	ToggleTransformTweener equipmentListPositionTween {
		get {
			return FindInChildren(_equipmentListPositionTween, "ButtonTween");
		}
	}

	ToggleColorTweener equipmentListColorTween {
		get {
			return FindInChildren(_equipmentListColorTween, "EquipmentListPart");
		}
	}

	ToggleColorTweener[] viewAllButtonColorTweens {
		get {
			return FindAllInChildren(_viewAllButtonColorTweens, "ButtonViewAll_bg", "ButtonViewAll_close");
		}
	}

	EX2D_Button buttonNextEquipment {
		get {
			return FindInChildren(_buttonNextEquipment, "ButtonNextEqiupment");
		}
	}

	/// <summary>
	/// Returns the given array when it is non-null; otherwise it scans displayObjectsRoot,
	/// including inactive children.
	/// </summary>
	T[] CollectChildren<T>(T[] cache) where T:Component {
		if(cache == null) {
			cache = displayObjectsRoot.GetComponentsInChildren<T>(true);
		}
		return cache;
	}

	/// <summary>
	/// Returns the first component of type T whose GameObject has the exact name, or null when none
	/// matches.
	/// </summary>
	T FindInChildren<T>(T cache, string name) where T:Component {
		if(cache != null) {
			return cache;
		}

		T[] components = null;
		components = CollectChildren<T>(components);
		if(components == null || components.Length == 0) {
			return null;
		}
		cache = Array.Find(components, e => e.gameObject.name == name);
		return cache;
	}

	/// <summary>
	/// Returns every component whose GameObject name is one of the names, or an empty array when no
	/// T exists under the root.
	/// </summary>
	T[] FindAllInChildren<T>(T[] cache, params string[] names) where T:Component {
		if(cache != null) {
			return cache;
		}

		T[] components = null;
		components = CollectChildren<T>(components);
		if(components == null || components.Length == 0) {
			return new T[0];
		}
		cache = Array.FindAll(components, e => Array.IndexOf(names, e.gameObject.name) >= 0);
		return cache;
	}
	#endregion

	/// <summary>
	/// The green box shows the current size and the yellow box the open size, both hanging below
	/// the transform with their top edge at its position.
	/// </summary>
	void OnDrawGizmosSelected() {
		Gizmos.color = Color.green;
		Gizmos.DrawWireCube(
			transform.position - new Vector3(0, Height * 0.5f, 0),
			new Vector3(Width, Height, 1));
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireCube(
			transform.position - new Vector3(0, _openHeight * 0.5f, 0),
			new Vector3(_openWidth, _openHeight, 1));
	}
}
