/*
 * Controls one gacha group entry in a list: its buttons, gem label, list button visibility and the
 * icon on the five-pull button. Clear destroys the showcase and slime objects and drops the shop
 * items. OnEnable reopens any showcase or slime object that still exists, without animation, so it
 * shows at once when the entry becomes active again.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Serializable layout for one step of a display stand; by default one row, item scale 0.75 and an
/// X interval of 80.
/// </summary>
[System.Serializable]
public class GachaDisplayStandStepDefinition {
	[SerializeField] private string name;
	public float offsetY;
	public int rowCount = 1;
	public float itemScale = 0.75f;
	public float intervalX = 80f;
}




public class GachaGroupListItem : MonoBehaviour
{
	private const float CHAIN_GACHA_HEIGHT_OFFSET = 120f;
	private const float LISTDISPLAY_OFFSET_Y = 630f;
	private const float LISTITEM_ANYLINE_HEIGHT_PORTRAIT = 416f;
	private const float LISTITEM_ANYLINE_HEIGHT_LANDSCAPE = 100f;
		
	[SerializeField] EX2D_Button gachaButton;
	[SerializeField] EX2D_Button gachaButtonFive;
	[SerializeField] EX2D_Button listButton;
	[SerializeField] exSpriteFont equipmentCountLabel;
	[SerializeField] GachaLeftTimeDisplay leftTimeDisplay;
	[SerializeField] PrefabLocator equipmentListDisplayLocator;
	[SerializeField] bool m_MenuManagedItem;
	[SerializeField] Transform gachaSlimeHigeLocator;
	[SerializeField] public Transform gachaShowCaseLocator;
	[SerializeField] TextMesh gemCountLabel;
	
	/// <summary>
	/// The instance is fetched through the locator on every access; it is not cached.
	/// </summary>
	private GachaEquipmentListDisplay equipmentListDisplay {
		get {
			return equipmentListDisplayLocator.GetInstance<GachaEquipmentListDisplay>();
		}
	}
	private GachaShowCase gachaShowCase;
	private GachaSlimeHige gachaSlimeHige;
	private ShopItems shopItems;
	private Texture2D alterImage;

	public bool menuManagedItem
	{
		get { return m_MenuManagedItem; }
	}
	
	private CharaModels charaModel;

	public Texture2D HalfGemAlterImage{
		get { return alterImage; }
		set { alterImage = value; }
	}

	public void Initialize(ShopItems shopItems, Action<ShopItems> onPressGachaButton, Action<EquipmentModel> onSelectEquipment, Action<ShopItems> onPressListButton)
	{
	}
	
	public void SetGem(int gem)
	{
		gemCountLabel.text = gem.ToString();
	}

	/// <summary>
	/// A linear search removes the first entry whose key equals path and returns its object. A
	/// second call with the same path returns the next duplicate, or null when none are left.
	/// </summary>
	private GameObject TakeAndRemoveObject(string path, List<KeyValuePair<string, GameObject>> objList)
	{
		for(int i=0; i<objList.Count; i++)
		{
			var kvp = objList[i];
			if(kvp.Key == path)
			{
				// 見つけた
				GameObject lObj = objList[i].Value;
				objList.RemoveAt(i);
				
				return lObj;
			}
		}
		return null;
	}

	
	public void SetModels(ShopItems shopItems, List<KeyValuePair<string, GameObject>> objList, CharaModels charaModel)
	{
	}
	
	/// <summary>
	/// Nothing happens if the five-pull button has no GachaIconSwitcher. For Alter the texture is
	/// set before Change, because Change reads that texture. Every other type switches to Normal.
	/// </summary>
	public void SetHalfPriceButtonIcon(GachaIconSwitcher.IconType type, Texture2D alterTexture){
		var iconSwitcher = this.gachaButtonFive.gameObject.GetComponent<GachaIconSwitcher>();
		if (iconSwitcher != null) {
			if(type == GachaIconSwitcher.IconType.Alter)
			{
				iconSwitcher.AlterTexture = alterTexture;
				iconSwitcher.Change(GachaIconSwitcher.IconType.Alter);
				Debug.Log("[GachaIconSwitcher]switched to alter");
			}else{
				iconSwitcher.Change(GachaIconSwitcher.IconType.Normal);
				Debug.Log("[GachaIconSwitcher]switched to normal");
			}
		}
	}

	void ResetShader(GameObject root) {
		foreach(var the_renderer in root.GetComponentsInChildren<Renderer>(true)) {
			// Each shared material's shader is looked up again by its own name, which changes that
			// material for every renderer that shares it.
			the_renderer.sharedMaterial.shader = Shader.Find(the_renderer.sharedMaterial.shader.name);
		}
	}
	
	public void ShowListButton(bool show)
	{
		listButton.gameObject.SetActive(show);
	}
	
	public void Clear()
	{
		// The bool cast uses Unity's object check, so an object that is already destroyed counts
		// as absent.
		if ((bool)gachaShowCase)
		{
			Destroy(gachaShowCase.gameObject);
			gachaShowCase = null;
		}
		if ((bool)gachaSlimeHige)
		{
			Destroy(gachaSlimeHige.gameObject);
			gachaSlimeHige = null;
		}
		
		// shopItems is cleared together with gachaShowCase, so OnEnable only reads it while a
		// showcase exists.
		shopItems = null;
	}
	
	void OnEnable()
	{
		if (gachaSlimeHige)
		{
			gachaSlimeHige.StartOpen(delegate() {}, false);
			gachaSlimeHige.Idle();
		}
		
		if (gachaShowCase)
		{
			gachaShowCase.StartOpen(delegate() {}, false);
			gachaShowCase.SetEquipmentsForAds(shopItems.GetEquipmentsForAd(), charaModel);
		}
	}
}
