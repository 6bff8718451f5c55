/*
 * Drives the upgrade window's panel for one piece of equipment: it shows the chosen base item, its
 * current level, status, awakening and skill-level icons, the predicted values after upgrading,
 * and two experience gauges. Init puts the panel into an empty prompting state, and
 * SetEquipmentInfo caches the model and fills both the current and the next icons from it. The
 * caller then pushes predictions through SetExpectedExp, SetExpectedSkillExp and
 * SetNextLevelAndValue. OffsetUI resizes the borders and moves parts of Menu_Kyoka depending on
 * screen orientation and on whether the cached model is a BODY item with skill levels. The detail
 * button opens Menu_EquipmentDetail for the shown item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class EquipPowerupWindow : MonoBehaviour
{
	// 本体と通常素材、本体と成長素材で使用
	private const float BODYHEIGHT = 258;
	private const float HEIGHT = 208;
	/// <summary>
	/// Y coordinates written into each of Menu_Kyoka's itemScroll transforms, chosen by item kind
	/// and orientation; for example a BODY item in landscape moves each list to y -103.
	/// </summary>
	private const float BODYLISTPORTRAITPOSITION = 33;
	private const float BODYLISTLANDSCAPEPOSITION = -103;
	private const float LISTLANDSCAPEPOSITION = -63;
	private const float LISTPORTRAITPOSITION = 73;
	/// <summary>
	/// Y coordinates for Menu_Kyoka's plus transform, chosen only by item kind and never by
	/// orientation.
	/// </summary>
	private const float BODYPLUSPOSITION = -175;
	private const float PLUSPOSITION = -130;
	/// <summary>
	/// Y coordinate for Menu_Kyoka's scale transform, used only for a BODY item in portrait; every
	/// other case writes 0.
	/// </summary>
	private const float BODYSCALEPOSITION = 0.7f;
	private const float SCALEPOSITION = 0.0f;

	#region Inspector Parameter

	[SerializeField]
	private TextMesh textDescription;

	[SerializeField]
	private PrefabLocator listItemEquipmentLocator;

	[SerializeField]
	private PrefabLocator firstItemEquipmentLocator;

	[SerializeField]
	private PrefabLocator currentLevelIconTextLocator;
	[SerializeField]
	private PrefabLocator currentEquipmentStatusIconTextLocator;
	[SerializeField]
	private PrefabLocator currentAwakeIconTextLocator;
	[SerializeField]
	private PrefabLocator currentSkillLevelIconTextLocator;

	[SerializeField]
	private PrefabLocator nextLevelIconTextLocator;
	[SerializeField]
	private PrefabLocator nextEquipmentStatusIconTextLocator;
	[SerializeField]
	private PrefabLocator nextAwakeIconTextLocator;
	[SerializeField]
	private PrefabLocator nextSkillLevelIconTextLocator;

	[SerializeField]
	private GameObject bgGroup;

	[SerializeField]
	private List<exSpriteBorder> borders;

	[SerializeField]
	private GameObject rightSkillGroup;

	[SerializeField]
	private TextMesh textExpectedExpValue;

	[SerializeField]
	private TextMesh textNextExpValue;

	[SerializeField]
	private GouseiExpGaugeController expGauge;

	[SerializeField]
	private TextMesh textExpectedSkillExpValue;

	[SerializeField]
	private TextMesh textNextSkillExpValue;

	[SerializeField]
	private GouseiExpGaugeController skillExpGauge;

	[SerializeField]
	private TextMesh textSelectBaseMessage;

	[SerializeField]
	private GameObject[] initialDisabledObjects;

	[SerializeField]
	private EX2D_Button buttonDetail;

	#endregion

	#region Parameters

	private EX2D_GUIController ownerController;
	private EquipmentModel cachedEquipmentModel = null;

	/// <summary>
	/// Last value passed to SetExpectedExp, so the punch tween plays only when a new value differs
	/// from it; it starts at 0 and Init leaves it as it is.
	/// </summary>
	private float previousExp = 0;           // アニメーション判定用
	private float previousSkillExp = 0;      // アニメーション判定用
	/// <summary>
	/// Handed to Menu_EquipmentDetail when the detail button opens it; Init clears it, so
	/// SetOnFavorite has to be called after Init.
	/// </summary>
	private Action<bool> OnSetFavoriteAction = null;                  // スタンプされた時の処理

    /// <summary>
    /// Target colour of every blink that marks a raised value; each such blink runs from white to
    /// this colour.
    /// </summary>
    private readonly Color PARAMUP_COLOR = new Color(0, 1, 214.0f / 255.0f, 1);
	#endregion

	#region Reset

	/// <summary>
	/// Clears one equipment list item to an empty slot with no captions and no count; a null
	/// locator is skipped.
	/// </summary>
	void InitEquipmentLocator(PrefabLocator prefab_locator)
	{
		if(prefab_locator != null)
		{
			ListItemEquipment item = prefab_locator.GetInstance<ListItemEquipment>();

			item.Reset();
			item.DeactivateAllCaption();
			item.SetCountText(string.Empty);
			item.SetEmptyEquipment();
		}
	}

	/// <summary>
	/// Returns the panel to its prompt state: icons and gauges are reset, both expected values read
	/// "0", the select-base message and the placeholder first item are shown, and the skill group
	/// and initialDisabledObjects are hidden. It also drops the owner controller and the favourite
	/// callback, so SetEquipmentInfo and SetOnFavorite must come after Init.
	/// </summary>
	public void Init()
	{
		// リストのアイテム初期化
		InitEquipmentLocator(listItemEquipmentLocator);
		InitEquipmentLocator(firstItemEquipmentLocator);
		firstItemEquipmentLocator.gameObject.SetActive(true);

		currentLevelIconTextLocator.GetInstance<EquipmentStatusIconText>().Reset();
		currentEquipmentStatusIconTextLocator.GetInstance<EquipmentStatusIconText>().Reset();
		currentAwakeIconTextLocator.GetInstance<EquipmentStatusIconText>().Reset();
		currentSkillLevelIconTextLocator.GetInstance<EquipmentStatusIconText>().Reset();

		nextLevelIconTextLocator.GetInstance<EquipmentStatusIconText>().Reset();
		nextEquipmentStatusIconTextLocator.GetInstance<EquipmentStatusIconText>().Reset();
		nextAwakeIconTextLocator.GetInstance<EquipmentStatusIconText>().Reset();
		nextSkillLevelIconTextLocator.GetInstance<EquipmentStatusIconText>().Reset();

		expGauge.Init();
		skillExpGauge.Init();

		textExpectedExpValue.text = "0";
		textNextExpValue.text = string.Empty;

		textExpectedSkillExpValue.text = "0";
		textNextSkillExpValue.text = string.Empty;

		textSelectBaseMessage.gameObject.SetActive(true);

		rightSkillGroup.SetActive(false);

		foreach(GameObject i in initialDisabledObjects)
		{
			i.SetActive(false);
		}

		// Rebinds the detail button to OnButtonDetailPressed on every Init.
		buttonDetail.SetOnPressedDelegate(OnButtonDetailPressed);

		ownerController = null;
		OnSetFavoriteAction = null;
	}

	#endregion

	#region Method

	// 説明テキスト設定
	public void SetDescription(string text)
	{
		textDescription.text = text;
	}

	// 装備情報を返す
	public EquipmentModel GetEquipmentInfo()
	{
		return cachedEquipmentModel;
	}

	// 装備情報を設定
	public void SetEquipmentInfo(EX2D_GUIController ownerController, EquipmentModel equipment)
	{
		// Reverses Init's prompt state now that a base item exists: the placeholder item, the
		// select-base message and initialDisabledObjects swap visibility.
		firstItemEquipmentLocator.gameObject.SetActive(false);

		this.ownerController = ownerController;
		// The model must be cached before OffsetUI runs, because OffsetUI returns without changes
		// while cachedEquipmentModel is null.
		cachedEquipmentModel = equipment;

		// スマフォON時の修正
		OffsetUI ();

		foreach(GameObject i in initialDisabledObjects)
		{
			i.SetActive(true);
		}

		// List Item の反映
		ListItemEquipment itemEquipment = listItemEquipmentLocator.GetInstance<ListItemEquipment>();

		itemEquipment.SetEquipmentData(null, equipment);
		itemEquipment.SetNoText();
		itemEquipment.SetCountText(string.Empty);

		// Picks the first positive stat in the order atk, def, hp; for example atk 0, def 12, hp
		// 300 gives DEF, and all three at zero gives NONE.
		StatusIconIndex statusIndex = (equipment.atk > 0)? StatusIconIndex.ATK:
			(equipment.def > 0)? StatusIconIndex.DEF:
				(equipment.hp > 0)? StatusIconIndex.HP : StatusIconIndex.NONE;

		currentLevelIconTextLocator.GetInstance<EquipmentStatusIconText>().SetEquipmentInfo(equipment, StatusIconIndex.LEVEL);
		currentAwakeIconTextLocator.GetInstance<EquipmentStatusIconText>().SetEquipmentInfo(equipment, StatusIconIndex.AWAKE);
		EquipmentStatusIconText status_CurrentIconText = currentEquipmentStatusIconTextLocator.GetInstance<EquipmentStatusIconText>();
		status_CurrentIconText.SetEquipmentInfo(equipment, statusIndex);
		// With awakening, the awakening bonus becomes the icon's second text, and the icon then
		// swaps between the two values.
		if(equipment.awake > 0)
		{
			// ステータスのテキストを結合
			status_CurrentIconText.SetText(equipment.addedParamByAwake.ToString(), true);
			status_CurrentIconText.StartSwapAnimation();
		}
		// Skill-level icons are filled only for BODY items that have skill levels, which is the
		// same test OffsetUI uses to show rightSkillGroup.
		if(cachedEquipmentModel.position == (int)EQUIPMENT_TYPE.BODY && cachedEquipmentModel.maxSkillLevel > 0)
		{
			currentSkillLevelIconTextLocator.GetInstance<EquipmentStatusIconText>().SetEquipmentInfo(equipment, StatusIconIndex.SKILLLEVEL);
		}

		// The next-side icons start equal to the current ones; SetNextLevelAndValue later
		// overwrites their texts with predicted values.
		nextLevelIconTextLocator.GetInstance<EquipmentStatusIconText>().SetEquipmentInfo(equipment, StatusIconIndex.LEVEL);
		nextAwakeIconTextLocator.GetInstance<EquipmentStatusIconText>().SetEquipmentInfo(equipment, StatusIconIndex.AWAKE);
		EquipmentStatusIconText status_NextIconText = nextEquipmentStatusIconTextLocator.GetInstance<EquipmentStatusIconText>();
		status_NextIconText.SetEquipmentInfo(equipment, statusIndex);
		if(equipment.awake > 0)
		{
			// ステータスのテキストを結合
			status_NextIconText.SetText(equipment.addedParamByAwake.ToString(), true);
			status_NextIconText.StartSwapAnimation();
		}
		if(cachedEquipmentModel.position == (int)EQUIPMENT_TYPE.BODY && cachedEquipmentModel.maxSkillLevel > 0)
		{
			nextSkillLevelIconTextLocator.GetInstance<EquipmentStatusIconText>().SetEquipmentInfo(equipment, StatusIconIndex.SKILLLEVEL);
		}

		textNextExpValue.text = equipment.GetNecessaryExpForNextLevel().ToString();
		// The gauge spans the whole current level: max is the acquired amount plus the amount
		// still needed, and the fill starts at the acquired amount. For example 30 acquired and 70
		// needed gives max 100 with the fill at 30.
		expGauge.SetMaxExp(equipment.GetNecessaryExpForNextLevel() + equipment.GetCurrentAcquiredExpInCurrentLevel());
		expGauge.SetNextExp(equipment.GetCurrentAcquiredExpInCurrentLevel());

		// Skill experience uses the same layout and is filled for every item, even when
		// rightSkillGroup stays hidden.
		textNextSkillExpValue.text = equipment.GetNecessarySkillExpForNextLevel().ToString();
		skillExpGauge.SetMaxExp(equipment.GetNecessarySkillExpForNextLevel() + equipment.GetCurrentAcquiredSkillExpInCurrentLevel());
		skillExpGauge.SetNextExp(equipment.GetCurrentAcquiredSkillExpInCurrentLevel());

		textSelectBaseMessage.gameObject.SetActive(false);
	}

	// 次の経験値を設定
	public void SetExpectedExp(int expected)
	{
		textExpectedExpValue.text = expected.ToString();

		//とりあえずここに入れて置くが、もう少しやりようを考えた方がよさそうなやり方。
		bool isPlayAnimation = (previousExp != expected);
		// Stored even while the window is inactive, so a change made then will not animate later.
		previousExp = expected;

		// activeSelf checks only this object's own flag, not those of its parents.
		if(isPlayAnimation && gameObject.activeSelf)
		{
			textExpectedExpValue.gameObject.SetActive(true);
			textExpectedExpValue.GetComponent<PunchScaleTween>().Play();
		}
		// The gauge is updated on every call, whether or not the tween plays.
		expGauge.SetExpectedExp(expected);
	}

	// 次の技の経験値を設定
	public void SetExpectedSkillExp(int expected)
	{
		textExpectedSkillExpValue.text = expected.ToString();

		//とりあえずここに入れて置くが、もう少しやりようを考えた方がよさそうなやり方。
		bool isPlayAnimation = (previousSkillExp != expected);
		previousSkillExp = expected;

		if(isPlayAnimation && gameObject.activeSelf)
		{
			textExpectedSkillExpValue.gameObject.SetActive(true);
			textExpectedSkillExpValue.GetComponent<PunchScaleTween>().Play();
		}

		skillExpGauge.SetExpectedExp(expected);
	}

	/// <summary>
	/// Updates the next-side icons with predicted values; for example level 12 and max_level 40
	/// show as "12/40". The animation flags turn blinks on or off, and for rarity A or above the
	/// awakening count, bonus and their blinks are applied too. It must follow SetEquipmentInfo,
	/// which caches the model that the skill-level test reads.
	/// </summary>
	public void SetNextLevelAndValue(
        int level,
        int max_level,
        int skill_level,
        int max_skillLevel,
        bool skill_animation,
        int value,
        bool animation,
        int next_awake_num,
        int next_awake_max,
        int max_awake_num,
        int awake_value,
        bool awake_animation,
        int rarity)
	{
		EquipmentStatusIconText next_level_icon = nextLevelIconTextLocator.GetInstance<EquipmentStatusIconText>();
		EquipmentStatusIconText next_equip_status_icon = nextEquipmentStatusIconTextLocator.GetInstance<EquipmentStatusIconText>();
		EquipmentStatusIconText next_skill_level_icon = nextSkillLevelIconTextLocator.GetInstance<EquipmentStatusIconText>();

        next_level_icon.SetText(level.ToString() + "/" + max_level.ToString(), false);
		next_equip_status_icon.SetText(value.ToString(),false);

		if(cachedEquipmentModel.position == (int)EQUIPMENT_TYPE.BODY && cachedEquipmentModel.maxSkillLevel > 0)
		{
			next_skill_level_icon.SetText(skill_level.ToString() + "/" + max_skillLevel.ToString(), false);
		}

		// Both branches make a call, so passing false stops a blink left over from an earlier
		// call.
		if(animation)
		{
			next_level_icon.blinkFromColor = Color.white;
			next_level_icon.blinkToColor = PARAMUP_COLOR;
			next_level_icon.StartBlink(false, false);

			next_equip_status_icon.blinkFromColor = Color.white;
			next_equip_status_icon.blinkToColor = PARAMUP_COLOR;
			next_equip_status_icon.StartBlink(false, false);
		}
		else
		{
			next_level_icon.StopBlink(false, false);
			next_equip_status_icon.StopBlink(false, false);
		}

		// The skill blink is started or stopped regardless of the BODY test above; only its text
		// depends on that test.
		if(skill_animation)
		{
			next_skill_level_icon.blinkFromColor = Color.white;
			next_skill_level_icon.blinkToColor = PARAMUP_COLOR;
			next_skill_level_icon.StartBlink(false, false);
		}
		else
		{
			next_skill_level_icon.StopBlink(false, false);
		}

		// 覚醒もよしなに入れる
		if(rarity >= (int)RARITY_TYPE.A)
		{
			EquipmentStatusIconText next_awake_icon = nextAwakeIconTextLocator.GetInstance<EquipmentStatusIconText>();
			next_awake_icon.SetText(next_awake_num.ToString() + "/" + next_awake_max.ToString(), false);

			// With a predicted awakening, the status icon swaps between the value and
			// "+awake_value"; for example awake_value 15 shows "+15".
			if(next_awake_num > 0)
			{
				next_equip_status_icon.blinkFromColor = Color.white;
				next_equip_status_icon.blinkToColor = PARAMUP_COLOR;
				next_equip_status_icon.SetText("+" + awake_value.ToString(), true);
				next_equip_status_icon.StartSwapAnimation();
			}
			else
			{
				next_equip_status_icon.StopSwapAnimation();
			}

			// 最大値の表現
			if(next_awake_max > max_awake_num)
			{
				next_awake_icon.blinkFromColor = Color.white;
				next_awake_icon.blinkToColor = PARAMUP_COLOR;
				next_awake_icon.StartBlink(false, true);
			}
			else
			{
				next_awake_icon.StopBlink(false, true);
			}

			// 覚醒アニメーション
			if(awake_animation)
			{
				next_awake_icon.blinkFromColor = Color.white;
				next_awake_icon.blinkToColor = PARAMUP_COLOR;
				next_awake_icon.StartBlink(false, false);

				// These status-icon calls run after the level/status blink and the swap setup
				// above, so they act on the icon as those calls left it.
				next_equip_status_icon.StartBlink(true, false);
			}
			else
			{
				next_awake_icon.StopBlink(false, false);

				next_equip_status_icon.StopBlink(true, false);
			}
		}
	}

	// シンクロ表示のオンオフ
	public void SetSynergy(bool enable)
	{
		// Forwards only to the shown list item, not to the placeholder first item.
		ListItemEquipment itemEquipment = listItemEquipmentLocator.GetInstance<ListItemEquipment>();

		itemEquipment.SetSynergy(enable);
	}

	// アイテムをタップした時
	public void SetOnIconTappedDelegate(EX2D_GUIController controller,
		Action onIconTapped)
	{
		// Binds the same callback to both the shown item and the placeholder first item, so a tap
		// works before and after a base item is chosen; the pressed-button argument is ignored.
		EX2D_Button itemButton = listItemEquipmentLocator.GetInstance<ListItemEquipment>().GetComponent<EX2D_Button>();

		itemButton.CallBackClass = controller.gameObject;
		itemButton.SetOnPressedDelegate((EX2D_Button btn) =>
			{
				onIconTapped();
			});

		itemButton = firstItemEquipmentLocator.GetInstance<ListItemEquipment>().GetComponent<EX2D_Button>();

		itemButton.CallBackClass = controller.gameObject;
		itemButton.SetOnPressedDelegate((EX2D_Button btn) =>
			{
				onIconTapped();
			});

	}

	// 選択誘導animation
	public void StartAttractionAnimation()
	{
		// Unity's Invoke calls the method by its name after 0.3 s, so renaming
		// StartAttractionAnimationImpl breaks the call without a compile error.
		Invoke("StartAttractionAnimationImpl",0.3f);
	}

	// 選択誘導animation開始
	private void StartAttractionAnimationImpl()
	{
		ListItemEquipment firstListItem = firstItemEquipmentLocator.GetInstance<ListItemEquipment>();
		// Plays the iTween event named "Attraction" on the placeholder item and on the select-base
		// message together.
		iTweenEvent.GetEvent(firstItemEquipmentLocator.gameObject, "Attraction").Play ();
		iTweenEvent.GetEvent(textSelectBaseMessage.gameObject, "Attraction").Play();
	}


	// 選択誘導animationの停止
	public void StopAttractionAnimation()
	{
		// Stops both Attraction tweens and clears the placeholder's count text; restoring the
		// scale waits 0.1 s through a by-name Invoke.
		ListItemEquipment first_list_item = firstItemEquipmentLocator.GetInstance<ListItemEquipment>();

		first_list_item.SetCountText(string.Empty);
		iTweenEvent.GetEvent(firstItemEquipmentLocator.gameObject, "Attraction").Stop ();
		iTweenEvent.GetEvent(textSelectBaseMessage.gameObject, "Attraction").Stop();
		Invoke ("StopAttractionAnimationImpl", 0.1f);
	}

	// animation停止時にスケールを補正
	private void StopAttractionAnimationImpl()
	{
		// Sets both animated objects back to unit scale after the stopped tweens.
		firstItemEquipmentLocator.transform.localScale = Vector3.one;

		textSelectBaseMessage.transform.localScale = Vector3.one;
	}

	// お気に入り設定で呼ばれるコールバックを設定する
	public void SetOnFavorite(Action<bool> onSetFavorite)
	{
		this.OnSetFavoriteAction = onSetFavorite;
	}

	#endregion

	#region inner Method

	/// <summary>
	/// Opens the detail menu only when the shown list item holds equipment. The owner controller
	/// comes from the last SetEquipmentInfo, and the favourite callback is assigned after
	/// OpenPanel, taking the value from the last SetOnFavorite.
	/// </summary>
	void OnButtonDetailPressed(EX2D_Button btn)
	{
		ListItemEquipment itemEquipment = listItemEquipmentLocator.GetInstance<ListItemEquipment>();

		if(itemEquipment != null && itemEquipment.equipment != null)
		{
			var menu_equipDetail = GUIManager.GetMenu<Menu_EquipmentDetail>(false);
			menu_equipDetail.SetEquipmentInfo(ownerController, itemEquipment.equipment, false, true, true, null);
			menu_equipDetail.OpenPanel("None");
			menu_equipDetail.OnSetFavorite = OnSetFavoriteAction;
		}
	}

	/// <summary>
	/// UI設定
	/// </summary>
	public void OffsetUI()
	{
		// Without a cached model there is no item kind to choose from, so the layout is left
		// unchanged.
		if (cachedEquipmentModel == null) {
			return;
		}

		// Orientation is read at call time, so the layout matches the orientation as of the last
		// call.
		var orientation = Singleton<OrientationManager>.I.CurrentMode;
		// Menu_Kyoka's parts are moved only when that menu is found; otherwise only this window's
		// borders and skill group change.
		var kyokaMenu = GUIManager.GetMenu<Menu_Kyoka>(false); // 流用、、

		float positionY = 0.0f;
		float scaleY = 0.0f;

		// 誰が出しているか調べるすべがないのでここで分岐してみる
		if (cachedEquipmentModel.position == (int)EQUIPMENT_TYPE.BODY && cachedEquipmentModel.maxSkillLevel > 0) { // 本体
			foreach (exSpriteBorder border in borders) {
				border.height = BODYHEIGHT;
				border.Commit ();
			}

			if (orientation == OrientationManager.Orientation.LANDSCAPE) {
				positionY = BODYLISTLANDSCAPEPOSITION;
				scaleY = 0.0f;
			} else {
				positionY = BODYLISTPORTRAITPOSITION;
				scaleY = BODYSCALEPOSITION;
			}

			if (kyokaMenu != null) {
				kyokaMenu.plus.transform.localPosition = Vector3Utils.YReplacedBy (kyokaMenu.plus.transform.localPosition, BODYPLUSPOSITION);
				foreach (var list in kyokaMenu.itemScroll) {
					list.transform.localPosition = Vector3Utils.YReplacedBy (list.transform.localPosition, positionY);
				}
				kyokaMenu.scale.transform.localPosition = Vector3Utils.YReplacedBy (kyokaMenu.scale.transform.localPosition, scaleY);
			}

			// The right skill group is shown only in this branch.
			rightSkillGroup.SetActive (true);
		} else { // 通常素材
			// Every other item gets border height 208, lists at 73 in portrait or -63 in
			// landscape, plus at -130, and scale at 0 in both orientations.
			foreach (exSpriteBorder border in borders) {
				border.height = HEIGHT;
				border.Commit ();
			}

			if (orientation == OrientationManager.Orientation.LANDSCAPE) {
				positionY = LISTLANDSCAPEPOSITION;
				scaleY = 0.0f;
			} else {
				positionY = LISTPORTRAITPOSITION;
				scaleY = 0.0f;
			}

			if (kyokaMenu != null) {
				kyokaMenu.plus.transform.localPosition = Vector3Utils.YReplacedBy (kyokaMenu.plus.transform.localPosition, PLUSPOSITION);
				foreach (var list in kyokaMenu.itemScroll) {
					list.transform.localPosition = Vector3Utils.YReplacedBy (list.transform.localPosition, positionY);
				}
				kyokaMenu.scale.transform.localPosition = Vector3Utils.YReplacedBy (kyokaMenu.scale.transform.localPosition, scaleY);
			}

			rightSkillGroup.SetActive (false);

		}
	}

	#endregion

}
