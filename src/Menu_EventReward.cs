/*
 * Builds and animates a popup for an event reward: a title, a message, coin and gem amounts, and a
 * single row of icons for equipment, items, consumables and elements. Open stores the model and
 * rejects it when it carries nothing. It then lays out the rows top to bottom, fills the texts and
 * calls the base Open at zero scale. OnOpened scales the popup up with a particle burst, and Close
 * scales it back down. The Has* checks used for the layout and for the present icon treat a null
 * list and an empty list alike.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

#pragma warning disable 168  // variable declared but not used.
#pragma warning disable 219  // variable assigned but not used.
#pragma warning disable 414  // private field assigned but not used.

public class Menu_EventReward : EX2D_GUIController
{
	const float LIST_ITEM_MARGIN = 70.0f;
	const float PRESENT_ICON_SIZE_Y = 75.0f;
	const float TOP_MESSAGE_SIZE_Y = 75.0f;
	const float COIN_GEM_COLUMN_SIZE_Y = 30.0f;
	const float LIST_ITEM_SIZE_Y = 70.0f;

	private EventRewardModel param;

	[SerializeField] private Transform presentIcon;
	[SerializeField] private ParticleSystem openedEffect;
	[SerializeField] private TextMesh title;
	[SerializeField] private TextMesh description;
	[SerializeField] private TextMesh titleShadow;
	[SerializeField] private EX2D_Button closeButton;
	[SerializeField] private exSprite blackBg;
	[SerializeField] private exSpriteBorder listItemBorder;
	[SerializeField] private Transform coinColumn;
	[SerializeField] private Transform gemColumn;
	[SerializeField] private Transform listItemColumn;
	[SerializeField] private TextMesh coinText;
	[SerializeField] private TextMesh gemText;
	[SerializeField] private TextMesh bottomMessage;
	[SerializeField] private TextMeshHelper topMessage;
	[SerializeField] private List<ListItemReward> listItems = new List<ListItemReward>();
	[SerializeField, AutoSet] private EX2D_Button buttonDetail;

	public override void OnButtonPressed( EX2D_Button iButton )
	{
		Debug.Log("Close Button Pressed " + iButton.name);
		// Buttons are matched by GameObject name, so the detail button must be named ButtonDetail.
		if(iButton.name == closeButton.name)
		{
			Close();
		}
		else if( iButton.name == "ButtonDetail" )
		{
			OnButtonDetailPressed();
		}
	}

	private void OnButtonDetailPressed()
	{
		// With no path set the detail button does nothing, and OnOpened hides it in that case.
		if( string.IsNullOrEmpty(DetailNewsPath) )
		{
			return;
		}

		var webViewMenu = GUIManager.GetMenu<Menu_WebView>();
		webViewMenu.OpenURL( DetailNewsPath , DetailNewsTitle );
	}

	public string DetailNewsPath { get; set; }

	public string DetailNewsTitle { get; set; }
	
	public void Open( EventRewardModel param )
	{
		// The dark backdrop stays hidden while the popup is built; OnOpened enables it again.
		if( blackBg )
		{
			blackBg.renderer.enabled = false;
		}

		this.param = param;
		// ValidateParam also replaces a null title or message with an empty string, which SetTexts
		// relies on. An invalid model returns before the base Open, so nothing is shown.
		if( !ValidateParam() )
		{
			Debug.LogWarning("Invalid EventRewardParameter.");
			return;
		}
		CreateListItem();

		SetTexts();

		// The present icon appears only when at least one of the four reward lists has an entry;
		// coins or gems alone do not show it.
		if( !HasEquipment() && !HasItem() && !HasElement() && !HasConsumable() )
		{
			presentIcon.gameObject.SetActive(false);
		}
		else
		{
			presentIcon.gameObject.SetActive(true);
		}

		// Starting at zero scale lets the tween in OnOpened grow the popup to full size.
		transform.localScale = Vector3.zero;
		base.Open();
	}

	public override void OnOpened()
	{
		if( blackBg )
		{
			blackBg.renderer.enabled = true;
		}

		PlayOpenEffect();
		closeButton.gameObject.SetActive(true);
		// base.OnOpened runs only when the 0.2 second scale-up finishes.
		iTween.ScaleTo(this.gameObject, iTween.Hash("scale", Vector3.one, "easetype", iTween.EaseType.easeOutBack, "time", 0.2f, "oncomplete", new System.Action(() => {
			base.OnOpened();
		})));

		if( buttonDetail != null )
		{
			buttonDetail.gameObject.SetActive( !string.IsNullOrEmpty(DetailNewsPath) );
		}
	}

	public override void Close( string animationName = "None" )
	{
		if( blackBg )
		{
			blackBg.renderer.enabled = false;
		}

		// Reattaches the effect that PlayOpenEffect detached. base.OnClosed runs only after the
		// scale-down tween ends.
		openedEffect.transform.parent = this.transform;
		iTween.ScaleTo(this.gameObject, iTween.Hash("scale", Vector3.zero, "easetype", iTween.EaseType.easeOutBack, "time", 0.2f, "oncomplete", new System.Action(() => { 
			base.OnClosed ();
		})));
	}

	private bool ValidateParam()
	{
		if( param.title == null )
		{
			param.title = string.Empty;
		}
		if( param.message == null )
		{
			param.message = string.Empty;
		}

		// A popup with no coin, gem, reward list, title or message is rejected.
		if( param.coin <= 0 && param.gem <= 0 && param.items == null && param.consumables == null && param.equipments == null && param.elements == null && string.IsNullOrEmpty(param.title) && string.IsNullOrEmpty(param.message) )
		{
			Debug.LogWarning("Parameter does not have any rewards.");
			return false;
		}

		return true;
	}

	private void SetTexts()
	{
		// Literal backslash-n sequences and <BR> become line breaks, and <CM> becomes a comma,
		// before the text is split.
		string presentMessage = param.message.Replace("\\n", "\n").Replace("<BR>", "\n").Replace("<CM>", ",");
		title.text = titleShadow.text = param.title;

		// last row goes to the bottom message
		string[] split = presentMessage.Split(new string[]{ "\n" }, StringSplitOptions.RemoveEmptyEntries);
		int splitLength = split.Count();
		// Empty lines are dropped, and if none remain, neither message text is assigned. With
		// three lines A, B and C, the top text is A and B joined by a newline, and the bottom text
		// is C.
		if( splitLength == 1 )
		{
			topMessage.text = split[0];
			bottomMessage.text = string.Empty;
		}
		else if( splitLength == 2 )
		{
			topMessage.text = split[0];
			bottomMessage.text = split[1];
		}
		else if( splitLength > 2 )
		{
			string topText = string.Empty;
			for( int i = 0; i < split.Length - 1; i++ )
			{
				topText += split[i];

				// A newline is inserted only between lines, so the top text never ends with one.
				if( i < split.Length - 2 )
				{
					topText += "\n";
				}
			}
			topMessage.text = topText;
			bottomMessage.text = split.LastOrDefault();
		}
	}

	private void CreateListItem()
	{
		// Rows are stacked downward from y = 0, and the whole block is then shifted up by half its
		// height to centre it. For example, with coins, gems and icons: the top message is at 0,
		// coin at -75, gem at -105, icon row at -135, border at -215 and bottom message at -225.
		// An offset of 112.5 then moves the top to 112.5 and the bottom to -112.5, and the present
		// icon sits 37.5 above the top message.
		Vector3 pos = new Vector3( 0.0f, 0.0f, -5.0f );
		topMessage.transform.localPosition = pos;
		pos = pos.AddY(-TOP_MESSAGE_SIZE_Y);
		// coin column
		if( param.coin > 0 )
		{
			coinColumn.gameObject.SetActive(true);
			coinText.text = param.coin.ToString();
			coinColumn.transform.localPosition = pos;
			pos = pos.AddY(-COIN_GEM_COLUMN_SIZE_Y);
		}
		else
		{
			coinColumn.gameObject.SetActive(false);
		}
		// gem column
		if( param.gem > 0 )
		{
			gemColumn.gameObject.SetActive(true);
			gemText.text = string.Format ("x {0}", param.gem);
			gemColumn.transform.localPosition = pos;
			pos = pos.AddY(-COIN_GEM_COLUMN_SIZE_Y);
		}
		else
		{
			gemColumn.gameObject.SetActive(false);
		}
		// list item column
		if( HasItem() || HasEquipment() || HasElement() || HasConsumable() )
		{
			listItemColumn.gameObject.SetActive(true);
			listItemColumn.localPosition = pos;
			pos = pos.AddY(-LIST_ITEM_SIZE_Y);
		}
		else
		{
			listItemColumn.gameObject.SetActive(false);
		}

		// list items
		var maxListItem = listItems.Count;
		// Each category's count is capped at the slot count before summing, and the sum centres
		// the icons. With 3 icons the first x is 70 * 2 / -2 = -70, so they sit at -70, 0 and 70.
		var equipmentCount = !HasEquipment() ? 0 : Mathf.Min( param.equipments.Count(), maxListItem );
		equipmentCount += !HasItem() ? 0 : Mathf.Min ( param.items.Count(), maxListItem );
		equipmentCount += !HasConsumable() ? 0 : Mathf.Min ( param.consumables.Count(), maxListItem );
		equipmentCount += !HasElement() ? 0 : Mathf.Min ( param.elements.Count(), maxListItem );

		Vector3 listItemStartPos = new Vector3( LIST_ITEM_MARGIN * (equipmentCount - 1) / -2, -LIST_ITEM_SIZE_Y /2, -5 );
		// i is shared by all four loops, so icons fill slots in the order equipment, items,
		// consumables, elements, and each loop stops once every slot is used.
		int i = 0;
		if( HasEquipment() )
		{
			foreach( EquipmentModel eq in param.equipments )
			{
				if( i >= listItems.Count() )
					break;

				ListItemReward listItem = listItems[i];
				listItem.gameObject.SetActive(true);
				listItem.transform.localPosition = new Vector3(listItemStartPos.x + i * LIST_ITEM_MARGIN, listItemStartPos.y, listItemStartPos.z);
				listItem.SetEquipmentData( eq );
				i++;
			}
		}
		if( HasItem() )
		{
			foreach( ItemModel item in param.items )
			{
				if( i >= listItems.Count() )
					break;

				ListItemReward listItem = listItems[i];
				listItem.gameObject.SetActive(true);
				listItem.transform.localPosition = new Vector3(listItemStartPos.x + i * LIST_ITEM_MARGIN, listItemStartPos.y, listItemStartPos.z);
				listItem.SetItemData( item, item.count );
				i++;
			}
		}
		if( HasConsumable() )
		{
			foreach( ConsumableModel consumable in param.consumables )
			{
				if( i >= listItems.Count() )
					break;

				ListItemReward listItem = listItems[i];
				listItem.gameObject.SetActive(true);
				listItem.transform.localPosition = new Vector3(listItemStartPos.x + i * LIST_ITEM_MARGIN, listItemStartPos.y, listItemStartPos.z);
				listItem.SetConsumableData( consumable, consumable.count );
				i++;
			}
		}

		if( HasElement() )
		{
			foreach( ElementModel element in param.elements )
			{
				if( i >= listItems.Count() )
					break;

				ListItemReward listItem = listItems[i];
				listItem.gameObject.SetActive(true);
				listItem.transform.localPosition = new Vector3(listItemStartPos.x + i * LIST_ITEM_MARGIN, listItemStartPos.y, listItemStartPos.z);
				listItem.SetElementData( element, element.count );
				i++;
				Debug.Log("Set Element");
			}
		}

		// Slots beyond the last placed icon are deactivated, so only this reward's icons show.
		for( int j = i; j<listItems.Count; j++ )
		{
			listItems[j].gameObject.SetActive(false);
		}

		// The border width follows the number of icons actually placed: 3 icons give 70 * 3 + 10 =
		// 220.
		listItemBorder.width = LIST_ITEM_MARGIN * i + 10;
		listItemBorder.Commit();
		pos = pos.AddY(-10);
		listItemBorder.transform.localPosition = pos;
		pos = pos.AddY(-10);
		bottomMessage.transform.localPosition = pos;

		float offset = Mathf.Abs(pos.y) / 2;
		coinColumn.localPosition = coinColumn.localPosition.AddY( offset );
		gemColumn.localPosition = gemColumn.localPosition.AddY( offset );
		listItemColumn.localPosition = listItemColumn.localPosition.AddY( offset );
		topMessage.transform.localPosition = topMessage.transform.localPosition.AddY( offset );
		bottomMessage.transform.localPosition = bottomMessage.transform.localPosition.AddY( offset );
		presentIcon.localPosition = topMessage.transform.localPosition.AddY( PRESENT_ICON_SIZE_Y/2 );
	}

	private void PlayOpenEffect()
	{
		// With no parent, localScale is a world scale of one, so the popup's scale tween does not
		// resize the effect. Stop and Clear drop any earlier particles before 100 are emitted.
		openedEffect.transform.parent = null;
		openedEffect.transform.localScale = Vector3.one;
		openedEffect.Stop();
		openedEffect.Clear();
		openedEffect.Emit(100);

		Sounds.I.PlayUISE(Sounds.I.UISE.RewardGet);
	}

	/// <summary>
	/// Returns true only for a non-null model whose equipment list is non-null and has an element;
	/// the other Has* methods apply the same rule to their lists.
	/// </summary>
	private bool HasEquipment()
	{
		if( param != null )
		{
			if( param.equipments == null )
			{
				return false;
			}
			if (param.equipments.Any())
			{
				return true;
			}
			return false;
		}
		return false;
	}

	private bool HasItem()
	{
		if( param != null )
		{
			if( param.items == null )
			{
				return false;
			}
			if (param.items.Any())
			{
				return true;
			}
			return false;
		}
		return false;
	}
	private bool HasConsumable()
	{
		if( param != null )
		{
			if( param.consumables == null )
			{
				return false;
			}
			if (param.consumables.Any())
			{
				return true;
			}
			return false;
		}
		return false;
	}
	
	private bool HasElement()
	{
		if( param != null )
		{
			if( param.elements == null )
			{
				return false;
			}
			if (param.elements.Any())
			{
				return true;
			}
			return false;
		}
		return false;
	}
}
