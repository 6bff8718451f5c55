/*
 * Drives one icon cell that can show an equipment, item, element or consumable. Each Set*Data
 * method calls Reset, picks frame sprites from a rarity-derived index and toggles caption
 * overlays. It then starts an asynchronous thumbnail download through LoadImage. A request counter
 * shared by Reset and LoadImage lets only the newest download write to the sprite. Selection,
 * count and equipped flags live in fields exposed as properties. Press handling goes through the
 * EX2D_Button on the same GameObject.
 */
using UnityEngine;
using System;
using System.Linq;
using SmoothMoves;

public class ListItemEquipment : MonoBehaviour
{
	/// <summary>
	/// MAX is the unset value that Position replaces with the equipment's own position.
	/// </summary>
	private EQUIPMENT_FILTER_TYPE m_Position = EQUIPMENT_FILTER_TYPE.MAX;
	private OnListItemEquipmentSelected _onListItemEquipmentSelected;
	public EquipmentModel equipment		= null;
	public ItemModel item				= null;
	public ElementModel element			= null;
	public ConsumableModel consumable	= null;
	private bool m_IsSelected 			= false;
	private bool m_IsEquiped 			= false;
	private int m_SelectCount			= 0;
	public exSprite texture;
	public exSprite Border;
	public exSprite Background;
	public TextMeshHelper TextCountValue;
	[SerializeField] private GameObject itemCountLabels;
	[SerializeField] private ToggleImage m_Gender;
	[SerializeField] private IconMaterial m_Material;
	[SerializeField] private IconWeaponType m_IconWeaponType;
	[SerializeField] private exSprite m_MaterialSynergyEffect;
	[SerializeField] private GameObject m_Mask;
	[SerializeField] private exSpriteBorder m_selectedMark;
	[SerializeField] private GameObject m_MaskUnderFrame;
	[SerializeField] private GameObject m_EquipedMark;
	[SerializeField] private GameObject m_FavoriteMark;
	
	[SerializeField] private GameObject m_SelectedNum;
	[SerializeField] private TextMeshHelper m_SelectedNumLabel;
	
	[SerializeField] private GameObject m_ItemCountBadge;
	[SerializeField] private TextMesh m_ItemCountBadgeLabel;
	
	[SerializeField]
	private PrefabLocator _parameterIconTextLocator;
	
	private exSpriteFont TextMarkLabel;
	public exSpriteAnimClip BorderPattern;
	public exSpriteAnimClip BackgroundPattern;
	[SerializeField] private BoxCollider m_BoxCollider;
	[SerializeField] private GameObject m_LoadingAnimation;
	[SerializeField] private GameObject m_UnequipButton;
	[SerializeField] private GameObject m_AwakeNum;
	[SerializeField] private TextMeshHelper m_AwakeNumText;
	
	[HideInInspector]
	public Color m_InitColor = Color.white;
	
	[SerializeField]
	private bool useTextureCache = false;
	
	/// <summary>
	/// Incremented by every Reset and every LoadImage; a download callback applies its texture only
	/// if its captured id still matches.
	/// </summary>
	private int m_LoadRequestId = 0;
	
	
	public void Reset()
	{
		m_IsEquiped = false;
		m_SelectCount = 0;
		// Bumping the id here invalidates any download started for the cell's previous data.
		m_LoadRequestId++;
		TextCountValue.gameObject.SetActive(true);
		// The renderer stays off until a new texture arrives in the LoadImage callback.
		texture.renderer.enabled = false;
		texture.renderer.material.mainTexture = null;
		texture.gameObject.SetActive(true);
		// Drops the selection callback, so callers have to set it again after each Set*Data call.
		onListItemEquipmentSelected = null;
		m_selectedMark.gameObject.SetActive (false);
		GetComponent<EX2D_Button>().ButtonEnable = true;
		DeactivateAllCaption();
		gameObject.SetActive(true);
		EnableStatusText(false);
		
		if (m_AwakeNum != null) {
			m_AwakeNum.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Always shows the equipped mark and sets IsEquiped to true, whatever is passed. The argument
	/// only controls the mask, which is shown when active is false, the default.
	/// </summary>
	public void SetEquiped(bool active = false)
	{
		if (m_EquipedMark != null) {
			m_EquipedMark.SetActive(true);
		}
		m_IsEquiped = true;
		m_Mask.SetActive(!active);
	}
	
	public void SetFavorite(int status, bool hasMask = false)
	{
		// Only a status of exactly 1 counts as favorite; every other value clears the mark.
		SetFavorite(status==1, hasMask);
	}
	
	public void SetFavorite(bool active, bool hasMask = false)
	{
		if (m_FavoriteMark != null) {
			m_FavoriteMark.SetActive(active);
		}
		// The mask is written either way, so a call without hasMask hides a mask shown earlier.
		m_Mask.SetActive(hasMask);
	}
	
	public void DeactivateAllCaption()
    {
		m_Mask.SetActive(false);
		itemCountLabels.SetActive(false);
		if (m_EquipedMark != null) {
			m_EquipedMark.SetActive(false);
		}
		if(m_Gender != null) {
			m_Gender.gameObject.SetActive(false);
		}
		if(m_Material != null) {
			m_Material.gameObject.SetActive(false);
		}
		if(m_MaterialSynergyEffect != null) {
			m_MaterialSynergyEffect.gameObject.SetActive(false);
		}
		if(m_SelectedNum != null) {
			m_SelectedNum.SetActive(false);
		}
		if(m_ItemCountBadge != null) {
			m_ItemCountBadge.SetActive(false);
		}
		if(m_ParameterIconText != null) {
			m_ParameterIconText.gameObject.SetActive(false);
		}
		if(m_UnequipButton != null) {
			m_UnequipButton.gameObject.SetActive(false);
		}
		if(m_FavoriteMark != null) {
			m_FavoriteMark.SetActive(false);
		}
		if (m_AwakeNum != null) {
			m_AwakeNum.gameObject.SetActive(false);
		}
	}
	
	public void SetEquipmentData(EquipmentModel equipment,bool bOnBackGround=true)
	{
		SetEquipmentData(null,equipment,null,false,bOnBackGround);
	}
	
	public void SetEquipmentData(GameObject callback, EquipmentModel equipment,CharaModels charaModels=null,bool isShowCaption=true,bool bOnBackGround=true)
	{
		// Reset runs first so overlays and pending loads from a reused cell don't carry over.
		Reset();
		
		if( callback != null ) {
			EX2D_Button button = GetComponent<EX2D_Button>();
			button.CallBackClass = callback;
		}
		
		// A null equipment still resets the frames to the UNKNOWN rarity look and leaves
		// this.equipment as it was.
		if (equipment == null){
			SetBorder(RARITY_TYPE.UNKNOWN);
			return;
		}

		this.equipment = equipment;
		// An id of -1 marks the unequip entry, which is drawn as a button instead of an icon.
		if (equipment.equipmentId == -1){
			SetUnequipButton();
			return;
		}
		
		if(m_Gender != null && equipment.gender > 0) {
			// Gender values start at 1 while ToggleImage indices start at 0, so gender 2 selects
			// index 1. A gender of 0 or below shows nothing.
			m_Gender.SetIndex(equipment.gender-1);
			m_Gender.gameObject.SetActive(bOnBackGround);
		}
		
		if (m_Material != null) {
			if(equipment.GetMaterialType() != MATERIAL_TYPE.UNKNOWN
				&& equipment.GetMaterialType() != MATERIAL_TYPE.NO_MATERIAL) {
				m_Material.SetMaterialIcon(equipment.material);
				m_Material.gameObject.SetActive(bOnBackGround);
			}else{
				m_Material.gameObject.SetActive(false);
			}
		}
		
		if (equipment.GetEquipmentType() == EQUIPMENT_TYPE.WEAPON) {
			m_IconWeaponType.gameObject.SetActive(true);
			m_IconWeaponType.SetWeaponIconIndex(equipment.ToWeaponModel().ToWeaponParameter().GetWeaponType());
		} else {
			m_IconWeaponType.gameObject.SetActive(false);
		}
		
		SetBorder(equipment.GetRarity());
		SetBackground(equipment.GetRarity());
		Border.enabled = bOnBackGround;
		Background.gameObject.SetActive( bOnBackGround );
		// The thumbnail stays hidden until LoadImage's callback turns it on.
		texture.gameObject.SetActive( false );
		
		// Plain equipment keeps the rarity frames set above but switches the icon parts to the
		// empty look and loads no image.
		if(equipment.IsPlain()){
			SetEmptyEquipment();
			return;
		}
		
		// Only positive awake values show the badge; its layer is matched to the cell's layer.
		if (equipment.awake > 0)
		{
			m_AwakeNum.gameObject.SetActive(true);
			m_AwakeNum.gameObject.SetLayer(this.gameObject.layer);
			if (m_AwakeNumText != null) {
				m_AwakeNumText.SetText(equipment.awake.ToString());
			}
		}
		
		LoadImage(equipment.GetImagePath());
	}
	
	/// <summary>
	/// Falls back to the stored equipment when no model is given and returns if both are null.
	/// Unlike SetEquipmentData, it shows the icon regardless of bOnBackGround.
	/// </summary>
	public void SetMaterial(EquipmentModel model = null)
	{
		EquipmentModel target = model;
		if (target == null) {
			target = equipment;
		}
		
		if (target == null) {
			return;
		}
	 
		if (m_Material != null) {
			if(target.GetMaterialType() != MATERIAL_TYPE.UNKNOWN
				&& target.GetMaterialType() != MATERIAL_TYPE.NO_MATERIAL) {
				m_Material.SetMaterialIcon(target.material);
				m_Material.gameObject.SetActive(true);
			}else{
				m_Material.gameObject.SetActive(false);
			}
		}
	}
	
	public void ShowGender()
	{
		// Reads the stored equipment, so a non-null model must have been set first.
		if(equipment.gender > 0) {
			m_Gender.gameObject.SetActive(true);
			m_Gender.SetIndex(equipment.gender-1);
		} else {
			m_Gender.gameObject.SetActive(false);
		}
	}
	
	private void SetBorder(RARITY_TYPE rarity)
	{
		// Integer division turns the rarity's enum value into a frame index, so 25 gives 2 and 9
		// gives 0. Max keeps negative values at 0. This method writes the Background sprite.
		int index = Mathf.Max(0, (int)rarity / 10);
		Background.SetSprite( BackgroundPattern.frameInfos[index].atlas, BackgroundPattern.frameInfos[index].index, false);
		Background.Commit();
	}
	
	private void SetBackground(RARITY_TYPE rarity)
	{
		int index = Mathf.Max(0, (int)rarity / 10);
		// Same index rule as SetBorder, applied to the Border sprite from BorderPattern.
		Border.SetSprite( BorderPattern.frameInfos[index].atlas, BorderPattern.frameInfos[index].index, false);
		Border.Commit();
	}

	private void SetElementBorder()
	{
		// Elements use fixed frame indices instead of a rarity-based one.
		int index = 8;
		Background.SetSprite( BackgroundPattern.frameInfos[index].atlas, BackgroundPattern.frameInfos[index].index, false);
		Background.Commit();
	}
	
	private void SetElementBackground()
	{
		int index = 7;
		Border.SetSprite( BorderPattern.frameInfos[index].atlas, BorderPattern.frameInfos[index].index, false);
		Border.Commit();
	}

	public void SwitchText(EQUIPMENT_SORT_TYPE sort)
	{
		m_ParameterIconText.centering = false;
		// The -1 unequip entry gets its status text cleared instead of a value.
		if (equipment.equipmentId == -1) {
			m_ParameterIconText.Reset();
			return;
		}
		switch (sort) {
			case EQUIPMENT_SORT_TYPE.ATK:
				m_ParameterIconText.SetIconIndex(StatusIconIndex.ATK);
				m_ParameterIconText.SetText(equipment.atk.ToString(), false);
			break;
			case EQUIPMENT_SORT_TYPE.DEF:
				m_ParameterIconText.SetIconIndex(StatusIconIndex.DEF);
				m_ParameterIconText.SetText(equipment.def.ToString(), false);
			break;
			case EQUIPMENT_SORT_TYPE.HP:
				m_ParameterIconText.SetIconIndex(StatusIconIndex.HP);
				m_ParameterIconText.SetText(equipment.hp.ToString(), false);
			break;
			case EQUIPMENT_SORT_TYPE.PRICE:
				m_ParameterIconText.SetIconIndex(StatusIconIndex.PRICE);
				m_ParameterIconText.SetText(equipment.price.ToString(), false);
			break;
			case EQUIPMENT_SORT_TYPE.COST:
				m_ParameterIconText.SetIconIndex(StatusIconIndex.COST);
				m_ParameterIconText.SetText(equipment.cost.ToString(), false);
			break;
			// LEVEL and any other sort value show the level.
			default:
				m_ParameterIconText.SetIconIndex(StatusIconIndex.LEVEL);
				m_ParameterIconText.SetText(equipment.level.ToString(), false);
			break;
		}
	}
	public void EnableStatusText(bool enable)
	{
		m_ParameterIconText.gameObject.SetActive(enable);
	}
	
	public void SetItemData(ItemModel item,bool bOnBackGround=true)
	{
		Reset();
		this.item = item;
		Background.gameObject.SetActive( bOnBackGround );
		Border.enabled = bOnBackGround;
		if( bOnBackGround ) {
			SetBorder(item.GetRarity());
			SetBackground(item.GetRarity());
		}
		texture.gameObject.SetActive( false );

		LoadImage(item.model);
	}
	
	public void AddItemCount(int addCount)
	{
		// Only a count of exactly zero disables the button; any other total, including a negative
		// one, enables it.
		item.count += addCount;
		SetCountText();
		
		if( item.count == 0 ){
			ButtonEnable(false);
		}else{
			ButtonEnable(true);
		}
	}
	
	public void SetElementData(ElementModel element, bool bOnBackGround = true){
		Reset();
		this.element = element;
		
		// The empty element id becomes the unequip button and returns before item is replaced.
		if(element.id == ElementModel.EMPTY_ELEMENT_ID) {
			SetUnequipButton();
			return;
		}
		
		Background.gameObject.SetActive( bOnBackGround );
		Border.enabled = bOnBackGround;
		if( bOnBackGround ) {
			SetElementBorder();
			SetElementBackground();
		}
		texture.gameObject.SetActive( false );
		
		if (!string.IsNullOrEmpty(element.image)) {
			string path = EquipmentSlotIcon.GetElementThumbnailImagePath(element.image);
			LoadImage(path,element.imageVersion);
		}
		// A fresh ItemModel carries the element's count, so SetCountText and CountUp can read
		// item.count for this cell.
		item = new ItemModel();
		item.count = element.count;
	}
	
	public void SetConsumableData(ConsumableModel consumable,bool bOnBackGround=true)
	{
		Reset();
		this.consumable = consumable;
		
		Background.gameObject.SetActive( bOnBackGround );
		Border.enabled = bOnBackGround;
		if( bOnBackGround ) {
			SetBorder(RARITY_TYPE.UNKNOWN);
			SetBackground(RARITY_TYPE.UNKNOWN);
		}
		texture.gameObject.SetActive( false );
		if (!string.IsNullOrEmpty(consumable.GetModelName(false)) ) {
			LoadImage(consumable.GetModelName(false), consumable.GetModelVersion());
		}
		// As with elements, the count is copied into a new ItemModel.
		item = new ItemModel();
		item.count = consumable.count;
	}
	
	public void LoadImage(string modelName)
	{
		// -1 is passed as the version when none is given.
		LoadImage(modelName, -1);
	}
	
	public void LoadImage(string modelName, int version){		
		m_LoadingAnimation.SetActive(true);
		// Captured by the callback below; any later Reset or LoadImage on this cell makes it
		// stale.
		int requestId = ++m_LoadRequestId;
		Debug.Log("[ListItem]Loadtexture cache="+useTextureCache);
		Singleton<HTTPRequest2>.I.LoadImage(
			modelName, version,
			delegate(Texture2D image, string image_path) {
				// Guards against the sprite having been destroyed while the download was in
				// flight, or the cell having been given new data since this load started.
				if(this.texture == null || requestId != m_LoadRequestId)
				{
					return;
				}
				texture.gameObject.SetActive( true );
				m_LoadingAnimation.SetActive(false);
				
				// The cache is queried on every callback, but its result is used only when
				// useTextureCache is on.
				var cacheImage = Singleton<TextureMemcacheManager>.I.GetCache(image_path);
				if(useTextureCache && cacheImage != null && cacheImage.texture != null)
				{
					Debug.Log("[Texture:g] Hit Cache " + image_path);
					// sharedMaterial is the material shared across renderers, so setting its
					// mainTexture changes it for every renderer that uses the cached material.
					texture.renderer.sharedMaterial = cacheImage.material;
					texture.renderer.sharedMaterial.mainTexture = image;
					
				}
				else
				{
					Debug.Log("[Texture:y] NOT Hit Cache " + image_path);
					// Renderer.material gives this renderer its own material instance, so the
					// shader, colour and texture set here affect only this cell.
					texture.renderer.material.shader = Shader.Find("ex2D/Alpha Blended Custom");
					texture.renderer.material.color = Color.white;
					texture.renderer.material.mainTexture = image;
					
					// The sprite tint is set from m_InitColor after the material colour was reset
					// to white.
					texture.color = m_InitColor;
				}
				texture.Commit();
				texture.renderer.enabled = true;
			}
			, 
			delegate(WWW www) {
				// Errors are only logged; the loading animation and hidden sprite stay as they
				// are.
				Debug.Log("LoadImage() encountered error : " + www.error);
			}
			,
			0,
			this.useTextureCache
		);
	}
	
	public void SetMask(bool mask)
	{
		m_Mask.SetActive(mask);
	}
	
	public void SetMaskUnderFrame(bool mask)
	{
		m_MaskUnderFrame.SetActive(mask);
	}
	
	public void ButtonEnable(bool isEnabled)
	{
		EX2D_Button button = GetComponent<EX2D_Button>();
		// The collider is toggled even when no EX2D_Button is present, so taps stop reaching the
		// cell either way.
		m_BoxCollider.enabled = isEnabled;
				
		if( button == null ) {
			return;
		}
		
		button.ButtonEnable = isEnabled;
	}
	
	public void SetNoText()
	{
	}
	
	public void SetCountText()
	{
		itemCountLabels.gameObject.SetActive(true);
		// Reads item, so a call that fills item must have run first.
		TextCountValue.SetText("x" + item.count);
	}
	
	public void SetCountText(string text)
	{
		itemCountLabels.gameObject.SetActive(true);
		TextCountValue.SetText(text);
	}
	
	public void SetColor(Color color)
	{
		// Tints the exSprite on this GameObject, the background and the thumbnail; Border keeps
		// its colour.
		exSprite sprite = GetComponent<exSprite>();
		sprite.color = color;
		sprite.Commit();
		Background.color = color;
		Background.Commit();
		texture.color = color;
		texture.Commit();
	}
	
	public void SetGrayScale(bool enable)
	{
		texture.SetActiveGrayScale(enable);
		Border.SetActiveGrayScale(enable);
		Background.SetActiveGrayScale(enable);
	}
	
	public void SetSynergy(bool enable)
	{
		m_MaterialSynergyEffect.gameObject.SetActive(enable);
	}
	
	private EquipmentStatusIconText m_ParameterIconText
	{
		// Resolved through the locator on every access.
		get { return _parameterIconTextLocator.GetInstance<EquipmentStatusIconText>(); }
	}

	/// <summary>
	/// Resets the frames to UNKNOWN and hides the icon parts. Unlike SetUnequipButton, it leaves
	/// the status text, the count label and the unequip button alone.
	/// </summary>
	public void SetEmptyEquipment()
	{
		SetBorder(RARITY_TYPE.UNKNOWN);
		SetBackground(RARITY_TYPE.UNKNOWN);
		texture.gameObject.SetActive(false);
		m_LoadingAnimation.SetActive(false);
		m_Material.gameObject.SetActive(false);
		m_IconWeaponType.gameObject.SetActive(false);
		
		m_AwakeNum.gameObject.SetActive(false);
		
		if(m_Gender != null)
		{
			m_Gender.gameObject.SetActive(false);
		}
	}
	
	public void SetUnequipButton()
	{
		SetBorder(RARITY_TYPE.UNKNOWN);
		SetBackground(RARITY_TYPE.UNKNOWN);
		texture.gameObject.SetActive(false);
		m_LoadingAnimation.SetActive(false);
		m_Material.gameObject.SetActive(false);
		m_IconWeaponType.gameObject.SetActive(false);
		m_ParameterIconText.Reset();
		TextCountValue.gameObject.SetActive(false);
		m_UnequipButton.SetActive(true);
		
		if(m_Gender != null)
		{
			m_Gender.gameObject.SetActive(false);
		}
	}

	private void Select(int count)
	{
		IsSelected = true;
		if(onListItemEquipmentSelected != null)
		{
			onListItemEquipmentSelected(true, equipment);
		}
	}
	
	private void CountUp(int index)
	{
		m_SelectCount += index;
		// Keeps the selection between 0 and the available count. For example, with item.count 3
		// and a selection of 2, CountUp(5) gives 7, which is clamped to 3.
		m_SelectCount = Mathf.Clamp(m_SelectCount, 0, item.count);
		if(onListItemEquipmentSelected != null)
		{
			onListItemEquipmentSelected(true, equipment);
		}
	}
	
	private void UnSelect()
	{
		IsSelected = false;
		if(onListItemEquipmentSelected != null)
		{
			onListItemEquipmentSelected(false, equipment);
		}
	}
	
	public void SetSelected(bool enable)
	{
		m_selectedMark.gameObject.SetActive (enable);
	}
	
	public void SetSelectedNum(bool active, string numText)
	{
		if(m_SelectedNum != null) {
			m_SelectedNum.SetActive(active);
		}
		if(m_SelectedNumLabel != null) {
			m_SelectedNumLabel.SetText(numText);
		}
		
		m_Mask.SetActive(active);
	}
	
	public void SetItemCountBadge(bool active, int count)
	{
		if(m_ItemCountBadge != null) {
			m_ItemCountBadge.SetActive(active);
		}
		if(m_ItemCountBadgeLabel != null) {
			m_ItemCountBadgeLabel.text = count.ToString();
		}
	}
	
	public void SetOnPressedDelegate(Action<EquipmentModel> onPressed)
	{
		GetComponent<EX2D_Button>().SetOnPressedDelegate((btn) =>
				{
					// Reads the equipment field at press time, so the handler sees whatever data
					// the cell holds then.
					onPressed(equipment);
				});
	}
	
	public void RemoveAllDelegate()
	{
		GetComponent<EX2D_Button>().RemovelAllDelegate();
	}
	
	#region == プロパティ ==
	public OnListItemEquipmentSelected onListItemEquipmentSelected
	{
		get { return _onListItemEquipmentSelected; }
		set { _onListItemEquipmentSelected = value; }
	}
	
	public bool IsSelected
	{
		get { return m_IsSelected; }
		set { m_IsSelected = value; }
	}
	
	public bool IsEquiped
	{
		get { return m_IsEquiped; }
		set { m_IsEquiped = value; }
	}
	
	public int SelectCount
	{
		get { return m_SelectCount; }
		set { m_SelectCount = value; }
	}
	
	public EQUIPMENT_FILTER_TYPE Position
	{
		get 
		{
			// Without equipment, the stored value is returned even when it is MAX.
			if(equipment == null) { return m_Position; }
			if(m_Position == EQUIPMENT_FILTER_TYPE.MAX)
			{
				// Assigning MAX later brings back this fallback to the equipment's own position.
				return (EQUIPMENT_FILTER_TYPE)equipment.position;
			}
			
			return m_Position;
		}
		set { m_Position = value; }
	}

	public IconMaterial MaterialImage
	{
		get { return m_Material; }
	}
	
	public GameObject Mask
	{
		get { return m_Mask; }
	}
	
	public GameObject EquipedMark
	{
		get { return m_EquipedMark; }
	}
	
	public GameObject LoadingAnimation
	{
		get { return m_LoadingAnimation; }
	}
	
	public bool UseTextureCache
	{
		get {return useTextureCache;}
		set {useTextureCache = value;}
	}

	#endregion
}
