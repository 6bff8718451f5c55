/*
 * Fills a reward list cell from an equipment, item, consumable, element or recipe-piece model.
 * Each setter shows or hides a count badge, picks a frame for the border and background animations
 * from the model's rarity, and starts an image load. LoadImage plays a loading indicator and, once
 * a non-null texture arrives, stops it and reveals the sprite. Reset hides the sprite and clears
 * its texture, so a reused cell shows nothing until the next load finishes. AddItemCount relies on
 * the item stored by SetItemData.
 */
using UnityEngine;
using MiniJSON;

public class ListItemReward : MonoBehaviour {


	[SerializeField] protected exSprite texture;
	[SerializeField] private exSprite border;
	[SerializeField] private exSpriteAnimation borderPattern;
	[SerializeField] private exSprite bg;
	[SerializeField] private exSpriteAnimation bgPattern;
	[SerializeField] private GameObject itemCountBadge;
	[SerializeField] private TextMesh itemCount;
	[SerializeField] private ToggleImage gender;
	[SerializeField] protected ConnectingAnimationController indicator;

	ElementModel element;
	ItemModel item;
	ConsumableModel consumable;

	void Awake() {
		border.renderCamera = GUIManager.I.GUICamera;
		bg.renderCamera = GUIManager.I.GUICamera;
	}

    /// <summary>
    /// Set only by SetEquipmentData from the equipment's first flag; the other setters leave the
    /// earlier value in place.
    /// </summary>
    public bool IsFirstGet {
        get; private set;
    }

	public void Reset(){
		gameObject.SetActive (true);
		texture.renderer.enabled = false;
		texture.renderer.material.mainTexture = null;
		texture.gameObject.SetActive(true);
		if(gender != null) {
			gender.gameObject.SetActive(false);
		}
	}
	
	public virtual void SetEquipmentData(EquipmentModel equipment, string avator = null, int count = 1){

		// A count of one or less hides the badge; a larger count shows it with the count text.
		if(count<=1)
		{
			itemCountBadge.SetActive(false);			
		}
		else
		{
			itemCountBadge.SetActive(true);
			itemCount.text = count.ToString();
		}

		// Rarity divided by ten picks the frame, so rarity 35 gives frame 3; the Max below turns
		// any negative result into frame 0.
		int frame = Mathf.FloorToInt(equipment.rarity/10);
		frame = Mathf.Max(0, frame);
		
		borderPattern.SetFrame(borderPattern.defaultAnimation.name, frame);
		bgPattern.SetFrame(bgPattern.defaultAnimation.name, frame);
		
		borderPattern.Resume();
		bgPattern.Resume();
		
		LoadImage(equipment.GetImagePath());

        IsFirstGet = equipment.first;
	}
	
	public void SetItemData(ItemModel item, int count)
	{
		this.item = item;
		
		if(count<=1)
		{
			itemCountBadge.SetActive(false);			
		}
		else
		{
			itemCountBadge.SetActive(true);
			itemCount.text = count.ToString();
		}
		
		int frame = Mathf.FloorToInt(item.rarity/10);
		frame = Mathf.Max(0, frame);
		
		borderPattern.SetFrame(borderPattern.defaultAnimation.name, frame);
		borderPattern.Resume();
		
		bgPattern.SetFrame(bgPattern.defaultAnimation.name, frame);
		bgPattern.Resume();
		
		LoadImage(item.model);
	}
	
	public void SetConsumableData(ConsumableModel consumable, int count)
	{
		this.consumable = consumable;
		
		if(count<=1)
		{
			itemCountBadge.SetActive(false);			
		}
		else
		{
			itemCountBadge.SetActive(true);
			itemCount.text = count.ToString();
		}
		
		// Consumables carry no rarity here, so they always use frame 0.
		int frame = Mathf.FloorToInt(0);
		frame = Mathf.Max(0, frame);
		
		borderPattern.SetFrame(borderPattern.defaultAnimation.name, frame);
		borderPattern.Resume();
		
		bgPattern.SetFrame(bgPattern.defaultAnimation.name, frame);
		bgPattern.Resume();
		
		LoadImage(consumable.GetModelName(false));
	}
	
	public void SetElementData(ElementModel element, int count)
	{
		this.element = element;
		
		// The badge follows the element's own count, not the count argument.
		if(element.count<=1)
		{
			itemCountBadge.SetActive(false);			
		}
		else
		{
			itemCountBadge.SetActive(true);
			itemCount.text = element.count.ToString();
		}
		
		int frame = Mathf.FloorToInt(element.rarity/10);
		frame = Mathf.Max(0, frame);
		
		borderPattern.SetFrame(borderPattern.defaultAnimation.name, frame);
		borderPattern.Resume();
		
		bgPattern.SetFrame(bgPattern.defaultAnimation.name, frame);
		bgPattern.Resume();
		
		LoadImage(element.model);
	}
	
	public void SetPieceData(RecipePieceModel piece)
	{
		itemCountBadge.SetActive(false);
		int frame = 0;

		// Recipe pieces always use frame 7 with the badge hidden.
		frame = 7;
		
		borderPattern.SetFrame(borderPattern.defaultAnimation.name, frame);
		borderPattern.Resume();
		
		bgPattern.SetFrame(bgPattern.defaultAnimation.name, frame);
		bgPattern.Resume();
		
		LoadImage(piece.thumbnail);
	}

    public void AddItemCount(int addCount)
    {
        // Needs SetItemData first, since it changes the stored item model itself; only the text is
        // updated and the badge's visibility is left as it was.
        this.item.count += addCount;
		if (Util.IsNull(itemCount) == false) {
			this.itemCount.text = this.item.count.ToString();
		}
    }
	
	public virtual void LoadImage(string modelName) {
		
		indicator.Play(GUIManager.I.GUICamera);
		
		// Only a non-null image is handled; otherwise the indicator keeps playing and the sprite
		// stays hidden.
		Singleton<HTTPRequest2>.I.LoadImage(modelName, (Texture2D image, string image_path) => {
			if (image != null) {
			    indicator.Stop ();
				
				this.texture.renderer.material.mainTexture = image;
				this.texture.color = Color.white;
				this.texture.Commit ();
				this.texture.renderer.enabled = true;
			}
		}, null, 0f, false);
	}

    /// <summary>
    /// Tints the background and the texture together; Commit applies each new color to its sprite.
    /// </summary>
    public void SetColor(Color color)
    {
        bg.color = color;
        bg.Commit();

        texture.color = color;
        texture.Commit();
    }
}
