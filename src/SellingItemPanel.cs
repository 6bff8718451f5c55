/*
 * Sell-count panel for one item. SetItemInfo stores the item and a callback, sets up the slider,
 * and shows either the sell controls or a can't-sell label depending on the item's sell flag. Each
 * slider update records the count and shows count times price, and the sell button hands the item
 * and the current count to the callback. Touch input is forwarded to the slider, but a touch
 * starts only inside the slider area.
 */
using UnityEngine;
using System;

public class SellingItemPanel : MonoBehaviour
{
	[SerializeField] private TextMesh textAcquiringCoinValue;
	[SerializeField] private TextMesh textOwnCoinValue;
	[SerializeField] private TextMesh textSellingCountValue;
	[SerializeField] private PrefabLocator _countSelectSliderLocator;
	[SerializeField] private EX2D_Button buttonSell;
	[SerializeField] private GameObject textCantSellObj;

	private Action<ItemModel, int> onSellingCountChosen;
	private ItemModel cachedItemModel;
	private int currentCount;

	private bool isSliderTouched;

	/// <summary>
	/// Resolved through the locator on every access rather than cached.
	/// </summary>
	private CountSelectSlider countSelectSlider
	{
		get
		{
			return _countSelectSliderLocator.GetInstance<CountSelectSlider>();
		}
	}

	/// <summary>
	/// Subscribed once in Awake; Init clears the cached state but not these bindings.
	/// </summary>
	private void Awake()
	{
		countSelectSlider.CountUpdated += OnSliderValueUpdated;
		buttonSell.SetOnPressedDelegate(OnButtonSellPressed);
	}
	
	public void Init()
	{
		onSellingCountChosen = null;
		cachedItemModel = null;
		currentCount = 0;
		textAcquiringCoinValue.text = "0";
		textOwnCoinValue.text = "0";
		textSellingCountValue.text = "0";
	}

	public void SetItemInfo(ItemModel itemModel, Action<ItemModel, int> onSellingCountChosen)
	{
		cachedItemModel = itemModel;
		this.onSellingCountChosen = onSellingCountChosen;
		countSelectSlider.Init(0, itemModel.count, 0);
		// A non-sellable item hides the slider and the sell button and shows the can't-sell label
		// instead.
		countSelectSlider.gameObject.SetActive(itemModel.sellFlag);
		buttonSell.gameObject.SetActive(itemModel.sellFlag);
		textCantSellObj.SetActive(!itemModel.sellFlag);
	}

	public void SetOwnCoin(int own)
	{
		textOwnCoinValue.text = own.ToString();
	}
	
	public void TouchBegan(Vector3 inputPosition)
	{
		if (!countSelectSlider.IsInSliderArea(inputPosition))
		{
			return;
		}
		
		countSelectSlider.TouchBegan(inputPosition);
	}
	
	public void TouchUpdated(Vector3 inputPosition)
	{
		countSelectSlider.TouchUpdated(inputPosition);
	}
	
	public void TouchReleased(Vector3 inputPosition)
	{
		countSelectSlider.TouchReleased(inputPosition);
	}
	
	private void OnSliderValueUpdated(int value)
	{
		currentCount = value;
		textSellingCountValue.text = currentCount.ToString();
		// For example, a count of 3 at a price of 50 shows 150.
		textAcquiringCoinValue.text = (currentCount * cachedItemModel.price).ToString();
	}

	private void OnButtonSellPressed(EX2D_Button btn)
	{
		// After Init the callback is null, so pressing sell does nothing until SetItemInfo
		// supplies one.
		if(onSellingCountChosen != null)
		{
			onSellingCountChosen(cachedItemModel, currentCount);
		}
	}
}
