/*
 * Shows a detail screen for one equipment item: caption, stat icons, description, skill text,
 * element slots, a rotatable 3D preview and buttons that lead to other menus or toggle favorite
 * and gender. A caller first calls SetEquipmentInfo or SetEquipmentInfoAsMaxLevel to store the
 * item, the owner menu and which extension buttons to show. Opening the panel runs LoadAPIData,
 * which resets the view, fetches the character model list and then starts the preview model load.
 * OnLoadedData fills the texts and button states. Every request raises m_ConnectCount and every
 * response raises the success or failure count, and back or escape is ignored until they match.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Menu_EquipmentDetail : EX2D_GUIController
{
	/// <summary>
	/// Each of these locator-backed properties resolves its instance through the PrefabLocator on
	/// every access, so the locators must be assigned in the inspector before any of them is read.
	/// </summary>
	[SerializeField]
	private PrefabLocator			_equipmentDetailWindowCaptionLocator;
	private EquipmentDetailWindowCaption equipmentDetailWindowCaption { get { return _equipmentDetailWindowCaptionLocator.GetInstance<EquipmentDetailWindowCaption>(); } }

	[SerializeField]
	private PrefabLocator			_parameterIconTextLocator;
	private EquipmentStatusIconText	parameterIconText		{ get { return _parameterIconTextLocator.GetInstance<EquipmentStatusIconText>(); } }

	[SerializeField]
	private PrefabLocator			_costIconTextLocator;
	private EquipmentStatusIconText	costIconText			{ get { return _costIconTextLocator.GetInstance<EquipmentStatusIconText>(); } }

	[SerializeField]
	private PrefabLocator			_levelIconTextLocator;
	private EquipmentStatusIconText	levelIconText			{ get { return _levelIconTextLocator.GetInstance<EquipmentStatusIconText>(); } }

	[SerializeField]
	private TextMesh textNextExp;

	[SerializeField]
	private TextMesh textDescription;
	
	[SerializeField]
	private TextMesh textSkillName;
	
	[SerializeField]
	private TextMesh textSkillDescription;

	[SerializeField]
	private PrefabLocator			_equipmentDetailModelLocator;
	private EquipmentDetailModel	equipmentDetailModel	{ get { return _equipmentDetailModelLocator.GetInstance<EquipmentDetailModel>(); } }

	[SerializeField]
	private ToggleColorTweener		bgMaskTween;
	[SerializeField]
	private ToggleTransformTweener	buttonCloseTween;
	[SerializeField]
	private ToggleTransformTweener	buttonKyokaTween;
	[SerializeField]
	private ToggleTransformTweener	buttonShinkaTween;
	[SerializeField]
	private ToggleTransformTweener	buttonElementTween;
	[SerializeField]
	private ToggleTransformTweener	windowTween;
	[SerializeField]
	private ToggleTransformTweener	characterModelTween;
	[SerializeField]
	private ToggleTransformTweener	weaponModelTween;

	[SerializeField]
	private EX2D_Button				buttonClose;
	[SerializeField]
	private EX2D_Button				buttonKyoka;
	[SerializeField]
	private EX2D_Button				buttonShinka;
	[SerializeField]
	private EX2D_Button				buttonElement;
	[SerializeField]
	private EX2D_Button				buttonFavorite;
	[SerializeField]
	private EX2D_Button				buttonUnFavorite;
	[SerializeField]
	private EX2D_Button				buttonElementInfo;

	[SerializeField]
	private GameObject				favoritePart;
	[SerializeField]
	private ToggleTransformTweener	favoritePartTweener;


	[AutoSetAttribute][SerializeField]
	private EX2D_Button				buttonGenderChange_M;
	[AutoSetAttribute][SerializeField]
	private EX2D_Button				buttonGenderChange_F;
	[SerializeField]
	private GameObject				genderPart;

	[SerializeField]
	private Transform				weaponPosition;
	[SerializeField]
	private Transform				characterPosition;
	[SerializeField]
	private ToggleTransformTweener	windowLocatorTweener;
	[SerializeField]
	private ToggleBorderSetting		borderSetting;
	[SerializeField]
	private TextMeshHelper			skillTypeText;

	/// <summary>
	/// Maps equipment type to the icon used for the main stat. Awake fills it with WEAPON, HEAD and
	/// BODY only, and ShowViews indexes it directly, so any other type throws KeyNotFoundException
	/// there.
	/// </summary>
	private Dictionary<EQUIPMENT_TYPE, StatusIconIndex> iconIndexDictionary;

	/// <summary>
	/// Set only by the successful "/chara/list" response in LoadAPIData and read by LoadDetailModel
	/// to pick the mannequin.
	/// </summary>
	private CharaModels				cachedCharaModels;
	private EquipmentModel			cachedEquipmentModel;

	// !!必ずオーナーを設定してください！！
	private EX2D_GUIController		ownerController;

	/// <summary>
	/// Runs at the start of Transition, before the background transition to the Kyoka, Shinka or
	/// element menu begins; it may be null.
	/// </summary>
	private System.Action			onTransitionToOtherMenu;


	// 拡張ボタンの表示に関するパラメータ
	private bool					showKyoka;
	private bool					showShinka;
	private bool					showElementEquip;

	// 最大レベルになっているか
	private bool					asMaxLevel;

	/// <summary>
	/// One-shot flag: while true, Initialize skips the tween reset and OnOpened snaps the tweens to
	/// their end states instead of playing them; OnOpened clears it again.
	/// </summary>
	private bool animationSkip = false;

	[SerializeField]
	private PrefabLocator			_elementSlotPlate;
	private EquipmentElementPlate	elementSlotPlate		{ get { return _elementSlotPlate.GetInstance<EquipmentElementPlate>(); } }

	/// <summary> 次回の装備情報表示時にアニメーションをスルー指定(GachaResultの終盤演出から直でこの画面に飛んだ時用) </summary>
	public void	SetNextOpenAnimationSkip()
	{
		// Consumed by the next OnOpened, so it must be set before the panel opens.
		animationSkip = true;
	}

	/// <summary> 拡張ボタンの表示は、装備の種類に依存しません！ 初期化で強制的に表示されても、ボタンの内容にて処理変更 </summary>
	public void SetEquipmentInfo (
		EX2D_GUIController	ownerController,
		EquipmentModel		equipmentModel, 
		 
		bool				showKyoka = true, 
		bool				showShinka = true,
		bool				showElementEquip = true,
		System.Action		onTransitionToOtherMenu = null) 
	{
		// Passes asMaxLevel as false, so the level is compared with maxLevel and the NEXT EXP
		// line, favorite and gender parts stay available.
		SetEquipmentInfoImpl( ownerController, equipmentModel, false, showKyoka, showShinka, showElementEquip, onTransitionToOtherMenu );
	}

	/// <summary> 最高値になってるかどうか分かる前提の表示（主に詳細画面２回目以降） </summary>
	public void SetEquipmentInfoAsMaxLevel ( EX2D_GUIController ownerController, EquipmentModel equipmentModel ) 
	{
		// Uses asMaxLevel true with every extension button off, so StartOpeningAnimation and
		// StartClosingAnimation return before touching the extension button tweens, and ShowViews
		// shows maxValue as the stat.
		SetEquipmentInfoImpl ( ownerController, equipmentModel, true, false, false, false, null );
	}


	/// <summary> 装備情報セット実体 </summary>
	void SetEquipmentInfoImpl (
		EX2D_GUIController	ownerController,
		EquipmentModel		equipmentModel, 

		bool				asMaxLevel,

		bool				showKyoka, 
		bool				showShinka, 
		bool				showElementEquip,
		System.Action		onTransitionToOtherMenu)
	{
		// 参照保持
		this.ownerController		= ownerController;
		this.onTransitionToOtherMenu	= onTransitionToOtherMenu;

		// キャッシュ保存
		cachedEquipmentModel		= equipmentModel;		
		
		// 拡張表示パラメータ保存
		this.showKyoka				= showKyoka;
		this.showShinka				= showShinka;
		this.showElementEquip		= showElementEquip;

		// 最大値かどうか
		this.asMaxLevel				= asMaxLevel;


		// The wide "Weapon" layout with a visible skill panel is used for weapons and for body
		// gear that has a Link skill; everything else gets the "NotWeapon" layout with the skill
		// panel hidden.
		if ( cachedEquipmentModel.GetEquipmentType() == EQUIPMENT_TYPE.WEAPON
			|| (
				cachedEquipmentModel.GetEquipmentType () == EQUIPMENT_TYPE.BODY &&
				cachedEquipmentModel.skills.Where(s => s.GetSkillType () == SkillType.Link ).FirstOrDefault () != null
			) 
			)
		{
			if ( cachedEquipmentModel.GetEquipmentType() == EQUIPMENT_TYPE.WEAPON )
			{
				_equipmentDetailModelLocator.transform.parent	= weaponPosition;
				skillTypeText.KeyString							= "SKILL_SLING";
				skillTypeText.UpdateText();
			}
			else if ( cachedEquipmentModel.GetEquipmentType() == EQUIPMENT_TYPE.BODY )
			{
				_equipmentDetailModelLocator.transform.parent	= characterPosition;
				skillTypeText.KeyString							= "SKILL_LINK";
				skillTypeText.UpdateText();
			}
			// The preview locator has just been moved under weaponPosition or characterPosition;
			// OnTouchMoved rotates both positions, so the model turns in either case.
			_equipmentDetailModelLocator.transform.ClearLocal();

			windowLocatorTweener.Init();
			windowLocatorTweener.Set( "Weapon" );
			borderSetting.SetBorder( "WeaponBg" );
			borderSetting.SetBorder( "WeaponBgMask" );
			borderSetting.SetBorder( "WeaponFrame" );
			textSkillName.transform.parent.gameObject.SetActive( true );
		}
		else
		{
			_equipmentDetailModelLocator.transform.parent = characterPosition;
			_equipmentDetailModelLocator.transform.ClearLocal();

			windowLocatorTweener.Init();
			windowLocatorTweener.Set( "NotWeapon" );
			borderSetting.SetBorder( "NotWeaponBg" );
			borderSetting.SetBorder( "NotWeaponBgMask" );
			borderSetting.SetBorder( "NotWeaponFrame" );
			textSkillName.transform.parent.gameObject.SetActive( false );
		}




		// Element data for the plate: a copy of usedList if it has entries, otherwise a copy of
		// defList if that has entries, otherwise null. The copies are new lists, so later changes
		// to these lists do not reach the model's own lists.
		List<ElementSlotModel> definedElementList = null;
		if ( equipmentModel.slotList != null && 
			equipmentModel.slotList.Count > 0 )
		{
			if ( equipmentModel.usedList != null &&
				equipmentModel.usedList.Count > 0 )
			{
				definedElementList = new List<ElementSlotModel> ( equipmentModel.usedList );
			}

			if ( definedElementList == null || definedElementList.Count == 0 )
			{
				if ( equipmentModel.defList != null &&
					equipmentModel.defList.Count > 0 )
				{
					definedElementList = new List<ElementSlotModel> ( equipmentModel.defList );
				}
			}

			// Example: slotList with 3 entries, empty usedList and defList with 2 entries gives a
			// shown plate filled with the 3 slots and the copy of defList. With no entries in
			// slotList the plate is hidden through the outer else.
			if ( (definedElementList == null || definedElementList.Count == 0) &&
				( equipmentModel.slotList == null || equipmentModel.slotList.Count == 0 ) )
			{
				elementSlotPlate.gameObject.SetActive ( false );
			}
			else
			{
				elementSlotPlate.gameObject.SetActive ( true );
				elementSlotPlate.SetElements ( equipmentModel.slotList, definedElementList );
			}
		}
		else
		{
			elementSlotPlate.gameObject.SetActive ( false );
		}
	}
		
	void Awake()
	{
		// Filled once per component; the mapping decides which stat icon the parameter text shows
		// in ShowViews.
		iconIndexDictionary = new Dictionary<EQUIPMENT_TYPE, StatusIconIndex>();
		iconIndexDictionary.Add( EQUIPMENT_TYPE.WEAPON, StatusIconIndex.ATK );
		iconIndexDictionary.Add( EQUIPMENT_TYPE.HEAD, StatusIconIndex.HP );
		iconIndexDictionary.Add( EQUIPMENT_TYPE.BODY, StatusIconIndex.DEF );
	}
	
	// Initialize
	void Initialize ()
	{
		// Clears the texts so values from the previously shown item do not stay visible while the
		// new data loads.
		textNextExp.text = string.Empty;
		textDescription.text = string.Empty;
		textSkillName.text = string.Empty;
		textSkillDescription.text = string.Empty;
		
		equipmentDetailModel.Init();

		// When the open animation is skipped the tweens are left as they are, because OnOpened
		// will snap them with SetToAnimationEndPosition.
		if ( ! animationSkip )
		{
			// アニメーション
			InitializeTweens ();
		}

		// ボタンの押下処理
		buttonClose.SetOnPressedDelegate(OnButtonClosePressed);
		buttonKyoka.SetOnPressedDelegate(OnButtonKyokaPressed);
		buttonShinka.SetOnPressedDelegate(OnButtonShinkaPressed);
		buttonElement.SetOnPressedDelegate(OnButtonElementEquipPressed);
		buttonFavorite.SetOnPressedDelegate(OnButtonFavoritePressed);
		buttonUnFavorite.SetOnPressedDelegate(OnButtonUnFavoritePressed);
		buttonGenderChange_M.SetOnPressedDelegate(OnButtonChangeGenderPressed);
		buttonGenderChange_F.SetOnPressedDelegate(OnButtonChangeGenderPressed);
		buttonElementInfo.SetOnPressedDelegate(OnButtonElementInfo);

		equipmentDetailModel.Init();

		// Re-arms OnBackButtonPressed, which ignores back presses while a closing animation is
		// running.
		isClosing = false;
	}

	// 各種表示更新
	void ShowViews()
	{
		// existsNextLevel is forced false on the max-level path, so the level text reads "Max"
		// even when level is below maxLevel. Example: level 10, maxLevel 20, asMaxLevel false
		// gives "10" and "(NEXT n EXP)".
		bool existsNextLevel	= cachedEquipmentModel.level < cachedEquipmentModel.maxLevel && ! asMaxLevel;
		bool existsNextEquip	= cachedEquipmentModel.nextEquipment != null;
		bool existsNextAwake	= cachedEquipmentModel.awake < cachedEquipmentModel.maxAwakeNum;
		bool existsNextSkill	= cachedEquipmentModel.skillLevel < cachedEquipmentModel.maxSkillLevel;

		equipmentDetailWindowCaption.SetEquipmentInfo( cachedEquipmentModel, false );
		// Picks the stat icon by equipment type: ATK for WEAPON, HP for HEAD, DEF for BODY.
		parameterIconText.SetEquipmentInfo( cachedEquipmentModel, iconIndexDictionary[ cachedEquipmentModel.GetEquipmentType() ] );
		costIconText.SetEquipmentInfo( cachedEquipmentModel, StatusIconIndex.COST );
		levelIconText.SetEquipmentInfo( cachedEquipmentModel, StatusIconIndex.LEVEL );

		// NEXT EXPテキスト
		textNextExp.gameObject.SetActive( ! asMaxLevel );
		// textNextExp is hidden on the max-level path and otherwise stays active, holding an empty
		// string when there is no next level.
		if ( existsNextLevel )
		{
			levelIconText.SetText ( cachedEquipmentModel.level.ToString(), false );
			textNextExp.text = "(NEXT " + cachedEquipmentModel.GetNecessaryExpForNextLevel().ToString () + "EXP)";
		}
		else {
			levelIconText.SetText ( "Max", false );
			textNextExp.text = string.Empty;
		}

		// 最終パラメータ
		if ( asMaxLevel )
		{
			parameterIconText.SetText ( cachedEquipmentModel.maxValue.ToString(), false );
		}

		// The description text is decoded by GameString and then wrapped by the TextWordWrapper on
		// the same object, which must be present there.
		textDescription.text = textDescription.GetComponent<TextWordWrapper>().WrapText( GameString.DecodeString( cachedEquipmentModel.desc ) );

		SkillModel linkSkill = cachedEquipmentModel.skills
						.Where (s => s.GetSkillType () == SkillType.Link )
						.FirstOrDefault ();
		
		// Weapons show their first skill wrapped by TextWordWrapper; body gear shows the Link
		// skill with a line break inserted every 17 characters. Other cases keep the empty text
		// set by Initialize.
		if ( cachedEquipmentModel.skills.Count > 0 && cachedEquipmentModel.GetEquipmentType() == EQUIPMENT_TYPE.WEAPON )
		{
			textSkillName.text 				= cachedEquipmentModel.skills[0].name;
			textSkillDescription.text 		= textSkillDescription.GetComponent<TextWordWrapper>().WrapText( GameString.DecodeString( cachedEquipmentModel.skills[0].description ) );
		}
		else if ( cachedEquipmentModel.GetEquipmentType () == EQUIPMENT_TYPE.BODY && linkSkill != null )
		{
			textSkillName.text = linkSkill.name;
			textSkillDescription.text = GameString.InsertNewLineAuto ( GameString.DecodeString(linkSkill.description), 17 );
		}

		// 拡張ボタンの場合の表示条件（ゲートが最大限パターンのため、全ての条件が関連していると考える）
		buttonKyoka.SetGrayScale( 
			existsNextLevel == false && 
			existsNextAwake == false && 
			existsNextSkill == false );
		// The Kyoka button turns gray and disabled only when level, awake and skill level are all
		// at their maximums; any one of them below its maximum enables it.
		buttonKyoka.Enable ( existsNextLevel || existsNextAwake || existsNextSkill );
		buttonShinka.SetGrayScale ( existsNextEquip == false );
		buttonShinka.Enable ( existsNextEquip );

		// Both parts are hidden on the max-level path; otherwise their visibility also depends on
		// which menu owns this screen.
		SetActiveFavorite ( !asMaxLevel, cachedEquipmentModel.favoriteStatus );
		SetActiveGender  ( !asMaxLevel, (GENDER)cachedEquipmentModel.gender );
	}

	// アニメーション初期化
	void InitializeTweens()
	{
		// Puts every tween back to its initial state; favoritePartTweener is reset here but only
		// snapped to "Show" when opening.
		bgMaskTween.Init();
		buttonCloseTween.Init();
		buttonKyokaTween.Init();
		buttonShinkaTween.Init();
		buttonElementTween.Init();

		windowTween.Init();
		characterModelTween.Init();
		weaponModelTween.Init();
		favoritePartTweener.Init();
	}

	// アニメーションを終了位置にセットする
	void SetToAnimationEndPosition()
	{
		// Mirrors StartOpeningAnimation but passes skip as true, so each tween jumps straight to
		// its "Show" state without playing.
		bgMaskTween.Set( "Show" );
		buttonCloseTween.Set( "Show" );

		characterModelTween.Set( "Show" );
		weaponModelTween.Set ( "Show" );
		windowTween.Set( "Show" );

		// The button layout depends on how many extension buttons are shown: three use Left,
		// Center and Right slots, two use LeftCenter and RightCenter, and one uses Center. If none
		// is shown no button tween is touched.
		if ( showKyoka && showShinka && showElementEquip )
		{
			SetTweenTrio ( buttonKyokaTween, buttonShinkaTween, buttonElementTween, true, true );
		}
		else if ( showKyoka && showShinka )
		{
			SetTweenTwoArm ( buttonKyokaTween, buttonShinkaTween, true, true );
		}
		else if ( showKyoka && showElementEquip )
		{
			SetTweenTwoArm ( buttonKyokaTween, buttonElementTween, true, true );
		}
		else if ( showShinka && showElementEquip )
		{
			SetTweenTwoArm ( buttonShinkaTween, buttonElementTween, true, true );
		}
		else if ( showKyoka )
		{
			SetTweenCenterOnly ( buttonKyokaTween, true, true );
		}
		else if ( showShinka )
		{
			SetTweenCenterOnly ( buttonShinkaTween, true, true );
		}
		else if ( showElementEquip )
		{
			SetTweenCenterOnly ( buttonElementTween, true, true );
		}
	}

	// 開始時のアニメーション開始
	void StartOpeningAnimation()
	{
		bgMaskTween.PlayTween( "Show" );
		buttonCloseTween.PlayTween( "Show" );

		characterModelTween.PlayTween( "Show" );
		weaponModelTween.PlayTween( "Show" );
		windowTween.PlayTween( "Show" );
		// The favorite part is snapped to its shown state rather than animated.
		favoritePartTweener.Set ( "Show" );

		// On the max-level path the extension buttons keep whatever state InitializeTweens left
		// them in and their active flags are not changed.
		if ( asMaxLevel )
		{
			return;
		}

		// Hidden buttons are deactivated so only the shown ones take part in the layout chosen
		// below.
		buttonKyokaTween.gameObject.SetActive ( showKyoka );
		buttonShinkaTween.gameObject.SetActive ( showShinka );
		buttonElementTween.gameObject.SetActive ( showElementEquip );


		if ( showKyoka && showShinka && showElementEquip )
		{
			SetTweenTrio ( buttonKyokaTween, buttonShinkaTween, buttonElementTween, true );
		}
		else if ( showKyoka && showShinka )
		{
			SetTweenTwoArm ( buttonKyokaTween, buttonShinkaTween, true );
		}
		else if ( showKyoka && showElementEquip )
		{
			SetTweenTwoArm ( buttonKyokaTween, buttonElementTween, true );
		}
		else if ( showShinka && showElementEquip )
		{
			SetTweenTwoArm ( buttonShinkaTween, buttonElementTween, true );
		}
		else if ( showKyoka )
		{
			SetTweenCenterOnly ( buttonKyokaTween, true );
		}
		else if ( showShinka )
		{
			SetTweenCenterOnly ( buttonShinkaTween, true );
		}
		else if ( showElementEquip )
		{
			SetTweenCenterOnly ( buttonElementTween, true );
		}
	}

	// アニメーション開始名のプレフィックスを取得
	string GetPrefix ( bool isOpen )
	{
		// Tween state names are built from this prefix plus a position suffix, such as
		// "ShowLeftCenter" when opening or "InitialRight" when closing.
		return ( isOpen == false ) ? "Initial" : "Show";
	}

	/// <summary>
	/// With skip the three tweeners jump to the final state; otherwise they play to it. When
	/// opening they are first snapped to their Initial positions so the tween always starts from
	/// hidden, while closing plays from wherever they are.
	/// </summary>
	void SetTweenTrio
		( 	ToggleTransformTweener tweenerLeft, 
		ToggleTransformTweener tweenerCenter, 
		ToggleTransformTweener tweenerRight,
		bool isOpen,
		bool skip = false )
	{
		string prefix = GetPrefix ( isOpen );
		if ( skip )
		{
			tweenerLeft.Set ( prefix + "Left" );
			tweenerCenter.Set ( prefix + "Center" );
			tweenerRight.Set ( prefix + "Right" );
			return;
		}

		if ( isOpen )
		{
			tweenerLeft.Set ( "InitialLeft" );
			tweenerCenter.Set ( "InitialCenter" );
			tweenerRight.Set ( "InitialRight" );
		}
		tweenerLeft.PlayTween ( prefix +"Left" );
		tweenerCenter.PlayTween ( prefix + "Center" );
		tweenerRight.PlayTween ( prefix + "Right" );
	}

	/// <summary>
	/// Same pattern as SetTweenTrio for two buttons, using the LeftCenter and RightCenter state
	/// names.
	/// </summary>
	void SetTweenTwoArm 
		( 	ToggleTransformTweener tweenerLeft, 
		ToggleTransformTweener tweenerRight, 
		bool isOpen ,
		bool skip = false )
	{
		string prefix = GetPrefix ( isOpen );
		if ( skip )
		{
			tweenerLeft.Set ( prefix + "LeftCenter" );
			tweenerRight.Set ( prefix + "RightCenter" );
			return;
		}

		if ( isOpen )
		{
			tweenerLeft.Set ( "InitialLeftCenter" );
			tweenerRight.Set ( "InitialRightCenter" );
		}
		tweenerLeft.PlayTween  ( prefix + "LeftCenter" );
		tweenerRight.PlayTween ( prefix + "RightCenter" );
	}

	/// <summary>
	/// Same pattern as SetTweenTrio for a single button in the Center state.
	/// </summary>
	void SetTweenCenterOnly 
		( 	ToggleTransformTweener tweener, 
		bool isOpen,
		bool skip = false)
	{
		string prefix = GetPrefix ( isOpen );
		if ( skip )
		{
			tweener.Set ( prefix + "Center" );
			return;
		}

		if ( isOpen )
		{	
			tweener.Set ( "InitialCenter" );
		}
		tweener.PlayTween ( prefix + "Center" );
	}

	// 終了時のアニメーション開始
	bool isClosing = false;
	/// <summary>
	/// Sets isClosing first so OnBackButtonPressed ignores further back presses. The finished
	/// callback is tied only to the window tween's completion.
	/// </summary>
	void StartClosingAnimation( System.Action onAnimationFinished )
	{
		isClosing = true;

		bgMaskTween.PlayTween( "Initial" );
		buttonCloseTween.PlayTween( "Initial" );

		characterModelTween.PlayTween( "Initial" );
		weaponModelTween.PlayTween ( "Initial" );
		windowTween.PlayTween( "Initial", 
						obj =>
						{
							if ( onAnimationFinished != null )
							{
								onAnimationFinished();
							}
						});
		// The favorite part's current tween is stopped instead of played back.
		favoritePartTweener.StopCurrentTween();

		if ( asMaxLevel )
		{
			return;
		}


		if ( showKyoka && showShinka && showElementEquip )
		{
			SetTweenTrio ( buttonKyokaTween, buttonShinkaTween, buttonElementTween, false );
		}
		else if ( showKyoka && showShinka )
		{
			SetTweenTwoArm ( buttonKyokaTween, buttonShinkaTween, false );
		}
		else if ( showKyoka && showElementEquip )
		{
			SetTweenTwoArm ( buttonKyokaTween, buttonElementTween, false );
		}
		else if ( showShinka && showElementEquip )
		{
			SetTweenTwoArm ( buttonShinkaTween, buttonElementTween, false );
		}
		else if ( showKyoka )
		{
			SetTweenCenterOnly ( buttonKyokaTween, false );
		}
		else if ( showShinka )
		{
			SetTweenCenterOnly ( buttonShinkaTween, false );
		}
		else if ( showElementEquip )
		{
			SetTweenCenterOnly ( buttonElementTween, false );
		}
	}
	
	// モデル読み込み開始
	void LoadDetailModel()
	{
		// The mannequin is chosen from the cached character list by the item's gender, so the
		// "/chara/list" response must have arrived first.
		var model = CharaModel.GetMannequinModel( (GENDER)cachedEquipmentModel.gender, cachedCharaModels );

		var equipmentType  = cachedEquipmentModel.GetEquipmentType();
		// Only the part that matches the equipment type is converted and passed; the other two
		// parts are null.
		equipmentDetailModel.SetModelInfo(
			model,
			equipmentType != EQUIPMENT_TYPE.WEAPON ? null : cachedEquipmentModel.ToWeaponModel(),
			equipmentType != EQUIPMENT_TYPE.HEAD   ? null : cachedEquipmentModel.ToHeadModel(),
			equipmentType != EQUIPMENT_TYPE.BODY   ? null : cachedEquipmentModel.ToBodyModel(),
			WeaponParameter.TYPE.NONE);

		// OnCompleteを登録して呼び出す前に、AssetLoader側でキャッシュにヒットして実行されてしまう場合があるため、先にダイアログを表示
		Singleton<GUIManager>.I.DispConnecting(true, false, LayerMaskDef.Default);

		// OnModelLoaded hides the connecting indicator that was just shown.
		equipmentDetailModel.StartLoad(
			equipmentType, LayerMaskDef.GUIOverClip, OnModelLoaded
			);
	}
	
	// load dataoverride
	protected override void LoadAPIData()
	{
		// Resets texts, tweens and button handlers before the request, so a reopened screen does
		// not show data from the previous item.
		Initialize();

		// Counted before the request so OnBackButtonPressed sees it as pending until the response
		// raises a success or failure count.
		++m_ConnectCount;

		// キャラモデルリストを取得
		Singleton<HTTPRequest2>.I.RequestAPI<CharaModels>("/chara/list", 
            new APISuccess<CharaModels>((chara_models) => 
		{
			// Only ERR_UNKNOWN sends the player back to the title; other errors just show the
			// dialog and leave the screen open without a model.
			if ( chara_models.IsError () )
			{
				Dialog.ErrorDialog ( chara_models, errorCode =>
					{
						switch ( errorCode )
						{
						case ErrorCode.ERR_UNKNOWN:
							{
								ReturnTitle ();
							}
							break;
						default:
							{
							}
							break;
						}
					});
				++m_LoadFailedCount;
				return;
			}
			++m_LoadSuccessCount;
			cachedCharaModels = chara_models;
			LoadDetailModel();
		}));
	}
	
	protected override void OnLoadedData()
	{
		ShowViews();
	}
	
	public override void OnOpened()
	{
		// Consumes the skip flag from SetNextOpenAnimationSkip, so only this one opening is
		// affected.
		if ( ! animationSkip )
		{
			StartOpeningAnimation();
		}
		else
		{
			SetToAnimationEndPosition();
		}

		animationSkip = false;

		base.OnOpened();
	}

	protected override void OnPreClose()
	{
		// Because OnOpened clears animationSkip, the tweens are normally reset here unless the
		// flag was set again while the screen was open.
		if ( ! animationSkip )
		{
			InitializeTweens();
		}

		base.OnPreClose();
	}

	public override void OnButtonPressed(EX2D_Button iButton)
	{
		switch ( iButton.name )
		{
		}
	}
	
	protected override bool OnTouchBegan( Vector3 inputPosition ){
		return base.OnTouchBegan ( inputPosition );
	}

	// 回転
	protected override bool OnTouchMoved( Vector3 inputPosition, Vector3 aDeltaPosition )
	{
		// Horizontal drag turns both preview anchors about their up axis; dragging 10 units right
		// turns them 10 degrees the other way. Returning true marks the move as handled.
		characterPosition.Rotate ( Vector3.up, aDeltaPosition.x * -1f );
		weaponPosition.Rotate ( Vector3.up, aDeltaPosition.x * -1f );
		return true;
	}
	
	protected override bool OnTouchEnded( Vector3 inputPosition )
	{
		return base.OnTouchEnded( inputPosition );
	}
	
	public override void OnEscape()
	{
		OnBackButtonPressed();
	}

	private void OnBackButtonPressed()
	{
		// Back is ignored while closing and while any request is still pending, for example 2
		// connects with 1 success and 0 failures.
		if ( isClosing )
		{
			return;
		}
		
		if ( m_ConnectCount != m_LoadSuccessCount + m_LoadFailedCount )
		{
			return;
		}

		Menu_ElementInfo menuElementInfo = GUIManager.GetMenu<Menu_ElementInfo> ();

		// If the element info menu is open, back closes it instead of this screen. While it is
		// opening or closing, back does nothing.
		if ( menuElementInfo.GetState () != State.Closed )
		{
			if ( menuElementInfo.GetState () == State.Opened )
			{
				menuElementInfo.ClosePanel ();
			}
			return;
		}
		else
		{
			CloseProcess ();
		}
	}

	void CloseProcess ( bool withAnimation = true )
	{
		// Only the close, Kyoka and Shinka handlers are removed here; Initialize registers all
		// handlers again on the next load.
		buttonClose.RemoveOnPressedDelegate( OnButtonClosePressed );
		buttonKyoka.RemoveOnPressedDelegate( OnButtonKyokaPressed );
		buttonShinka.RemoveOnPressedDelegate( OnButtonShinkaPressed );

		// Clears the caller's favorite callback, so the caller must set it again for each opening.
		OnSetFavorite = null;

		// Transitions to other menus pass false and close at once, since the background transition
		// takes over the screen change.
		if ( withAnimation )
		{
			StartClosingAnimation ( () => 
				{
				 	ClosePanel();
					OnCloseCallback = null;
				});
		}
		else
		{
			ClosePanel();
			OnCloseCallback = null;
		}
	}

	public override void OnOrientationChanged(OrientationManager.Orientation orientation)
	{
		base.OnOrientationChanged(orientation);
	}

	//########################################################################################
	// 遷移アニメーション呼び出し
	//########################################################################################
	void Transition ( EX2D_GUIController to )
	{
		// The callback runs before the transition, which starts from ownerController, so an owner
		// must have been set through SetEquipmentInfo.
		if ( onTransitionToOtherMenu != null )
		{
			onTransitionToOtherMenu();
		}

		Singleton<GUIBgManager>.I.Transition(ownerController, to, 
		                                   delegate { }, 
		                                   delegate { }, "bg_party", false, true);
	}

	//########################################################################################
	// モデルロードイベント
	//########################################################################################
	void OnModelLoaded ( GameObject loadedModel ) 
	{
		// Adds the MaskedObject component only if the loaded model lacks one, so a model reused
		// from a cache does not get a second copy.
		if ( loadedModel.GetComponent<MaskedObject> () == null )
		{
			loadedModel.AddComponent<MaskedObject> ();
		}
		
		Singleton<GUIManager>.I.DispConnecting(false, false, LayerMaskDef.Default );
	}

	//########################################################################################
	// ボタン押下イベント
	//########################################################################################
	private void OnButtonClosePressed(EX2D_Button btn)
	{
		CloseProcess ();
	}
	
	// 狂化 
	private void OnButtonKyokaPressed(EX2D_Button btn)
	{
		// At or above max level the player is asked to confirm first; only YES continues to the
		// Kyoka menu.
		if ( cachedEquipmentModel.level >= cachedEquipmentModel.maxLevel )
		{
			Dialog.Open ( "None", GameString.GetString ( Message.Common_msg.SELECTED_MAXLEV_EQUIP ), EX2D_DialogType.YESNO,
				( EX2D_DialogButtonType ret ) => {
					if ( ret == EX2D_DialogButtonType.YES )
					{
						TransitionToKyoka ();
					}
				}, null);
		}
		else
		{
			TransitionToKyoka ();
		}
	}

	void TransitionToKyoka ()
	{
		CloseProcess ( false );
		var menu = GUIManager.GetMenu<Menu_Kyoka> ();
		menu.InitialEquipmentModel = cachedEquipmentModel;
		Transition ( menu );
	}

	// 進化
	private void OnButtonShinkaPressed(EX2D_Button btn)
	{
		// The cached item is handed to the target menu as its starting equipment before the
		// transition.
		CloseProcess ( false );
		var menu = GUIManager.GetMenu<Menu_Shinka> ();
		menu.InitialEquipmentModel = cachedEquipmentModel;
		Transition ( menu );
	}

	// エレメント
	private void OnButtonElementEquipPressed ( EX2D_Button btn )
	{
		CloseProcess ( false );

		var menu = GUIManager.GetMenu<Menu_ElementEquip> ();
		menu.InitialEquipmentModel = cachedEquipmentModel;
		Transition ( menu );
	}

	// お気に入りにする
	private void OnButtonFavoritePressed ( EX2D_Button btn )
	{
		// 1 marks the item as favorite and 0 removes it; OnSetFavorite is told the new state only
		// after the success dialog is closed.
		RequestFavorite ( 1, () => 
			{
				if ( OnSetFavorite != null )
				{
					OnSetFavorite ( true );
				}
			});
	}
	// お気に入り解除
	private void OnButtonUnFavoritePressed ( EX2D_Button btn )
	{
		RequestFavorite ( 0, () => 
			{
				if ( OnSetFavorite != null )
				{
					OnSetFavorite ( false );
				}
			});
	}


	/// <summary>
	/// Set by the caller to learn the new favorite state; CloseProcess clears it.
	/// </summary>
	public System.Action<bool> OnSetFavorite;

	private void OnButtonElementInfo( EX2D_Button btn )
	{
		Menu_ElementInfo menuElementInfo = GUIManager.GetMenu<Menu_ElementInfo> ();

		// The element info menu receives a clone, so changes it makes do not touch the cached
		// item.
		menuElementInfo.SetElementsInfo ( cachedEquipmentModel.Clone() );
		menuElementInfo.OpenPanel ();
	}

	//########################################################################################
	// お気に入りボタン有効化
	//########################################################################################
	void SetActiveFavorite ( bool active, int status = 0 )
	{
		// Status 0 shows the favorite button and 1 the unfavorite button; any other value hides
		// both. The whole part is shown only when active and the owner menu allows it.
		buttonFavorite.gameObject.SetActive ( status == 0 );
		buttonUnFavorite.gameObject.SetActive ( status == 1 );
		favoritePart.SetActive ( active && IsEnableFavoriteButton );

	}

	/// <summary>
	/// Compares the owner's exact runtime type, so subclasses of the listed menus are not excluded.
	/// It reads ownerController, which must be set before ShowViews runs.
	/// </summary>
	bool IsEnableFavoriteButton
	{
		get
		{
			// 合成マルチ
			if ( ownerController.GetType () == typeof ( Menu_DisintMulti ) )
			{
				return false;
			}
			if ( ownerController.GetType () == typeof ( Menu_Gacha ) )
			{
				return false;
			}
			if ( ownerController.GetType () == typeof ( Menu_GachaEquipmentDetail ) )
			{
				return false;
			}

			return true;
		}
	}

	//########################################################################################
	// お気に入りを登録・解除
	//########################################################################################
	void RequestFavorite ( int status, System.Action onComplete )
	{
		// Counted as a connection like the model list request, so back is blocked until the
		// response arrives.
		var param = HTTP.MakePostParams2 (	"id", cachedEquipmentModel.id.ToString (), 
											"status", status.ToString () );
		++m_ConnectCount;

		Singleton<GUIManager>.I.DispConnecting(true, false, LayerMaskDef.Default);
		
		Singleton<HTTPRequest2>.I.RequestAPI<EquipmentFavoriteModel>("/equipment/favorite", param, 
            new APISuccess<EquipmentFavoriteModel>((model) => 
			{
                				
				// The connecting indicator is hidden on every response, whether it is an error or
				// not.
				Singleton<GUIManager>.I.DispConnecting(false, false, LayerMaskDef.Default);
				if ( model.IsError () )
				{
					Dialog.ErrorDialog ( model, errorCode =>
										{
						switch ( errorCode )
						{
						case ErrorCode.ERR_UNKNOWN:
							{
								ReturnTitle ();
							}
							break;
						default:
							{
							}
							break;
						}
					});
					++m_LoadFailedCount;
					return;
				}
				++m_LoadSuccessCount;
				// The cached status is updated only after the server confirms, and the buttons are
				// refreshed from it.
				cachedEquipmentModel.favoriteStatus = status;
				SetActiveFavorite ( !asMaxLevel, cachedEquipmentModel.favoriteStatus );

				string info = status != 0 ? GameString.GetString ( Message.Common_msg.EQUIP_FAVORITE_REGISTED ) : GameString.GetString ( Message.Common_msg.EQUIP_FAVORITE_REMOVED );
				Dialog.Open ( "ScaleIn", info, EX2D_DialogType.OK, btn =>
				{
					if ( onComplete != null )
					{
						onComplete ();
					}
					// The local equipment cache is cleared after the dialog closes, after
					// onComplete has run.
					Singleton<LocalCacheManager>.I.Equipments.Clear();
					
				} );
			}));
	}

	//性別変更
	void OnButtonChangeGenderPressed ( EX2D_Button btn )
	{
		Menu_GenderChangeDialog	dialog = GUIManager.GetMenu<Menu_GenderChangeDialog> ();
		// The gender dialog gets the cached item, a clone of the local item cache and the owner
		// menu.
		dialog.Initialize ( cachedEquipmentModel, Singleton<LocalCacheManager>.I.Items.GetClone (), ownerController );
		dialog.OpenPanel ();
	}

	void SetActiveGender ( bool active, GENDER gender )
	{
		// Only the button matching the current gender is active; both share
		// OnButtonChangeGenderPressed.
		buttonGenderChange_M.gameObject.SetActive ( gender == GENDER.MALE );
		buttonGenderChange_F.gameObject.SetActive ( gender == GENDER.FEMALE );
		genderPart.SetActive ( active && IsEnableChangeGenderButton );

	}

	bool IsEnableChangeGenderButton
	{
		get
		{
			// The gender part follows the same owner-menu rule as the favorite part.
			return IsEnableFavoriteButton;
		}
	}
}
