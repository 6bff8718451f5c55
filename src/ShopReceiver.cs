/*
 * Holds store price data and the payment-finished callback. Market prices arrive as JSON in
 * ReceiveItemPriceData and are looked up by sku. A second JSON form passed to productInfo fills
 * seven fixed entries used by CheckProductId, then tells pending ListItemShop objects to refresh
 * their text once. buyItem clears the local MyExt cache for a non-empty id and then runs the
 * stored callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ShopReceiver : Singleton<ShopReceiver>
{
	public ItemPriceSetList ItemPrices;
	public US_ItemPriceSetList USItemPrices = new US_ItemPriceSetList();
	private System.Collections.Generic.List<ListItemShop> itemShops = new System.Collections.Generic.List<ListItemShop>();
	private System.Collections.Generic.List<US_ItemPriceSet> findProductList = new System.Collections.Generic.List<US_ItemPriceSet>();

	private UserMyExtModel m_UserMyExt;

	// ショップでGoldを使って購入する際、UserMyExtをクリアする
	private Action onPaymentsFinished;

	protected override void Initialize()
	{
		// Asks the native layer for SKU details as soon as the singleton initializes.
		Native.GetSkuDetails();
	}

	void Start()
	{
		DontDestroyOnLoad(this.gameObject);
	}

    public void ReceiveItemPriceData(string json)
    {
		// The old list is emptied before the object is replaced by the newly deserialized one.
		ItemPrices.ItemList.Clear();
        ItemPrices =  JSONSerializer.Deserialize<ItemPriceSetList>(json);
    }
	
    /// <summary>
    /// Returns the first entry whose sku matches exactly, or null when none does.
    /// </summary>
    public ItemPriceSet GetItemMarketPriceByProductId(string productId)
    {
        ItemPriceSet itemSetData = ItemPrices.ItemList.Find((ItemPriceSet c) =>
        {
            return c.sku == productId;
        });

        if (itemSetData != null)
            return itemSetData;

        return null;
    }

	public void SetPaymentsFinishCallback(Action callback)
	{
		 onPaymentsFinished = callback;
	}
	
	public void buyItem(string itemId)
	{
		if(!string.IsNullOrEmpty(itemId))
		{
			// The MyExt cache is cleared and the face panel reopened only for a non-empty id.
			Singleton<LocalCacheManager>.I.MyExt.Clear();
			
			if(GUIManager.GetMenu<Menu_Face>() != null)
			{
				GUIManager.GetMenu<Menu_Face>().OpenPanel("None",true);
			}
		}

		// Runs even for a null or empty id.
		paymentsFinished(itemId);
	}

	

	public void paymentsFinished(string itemId)
	{
		// Holds a single callback; SetPaymentsFinishCallback replaces any earlier one.
		if(onPaymentsFinished != null)
		{
			onPaymentsFinished();
		}
	}
	
	public void CheckNativeProductList(List<PurchaseItemModel> goldItems)
	{
		
	}

	public bool CheckProductId(string id)
	{
		// Stays empty until productInfo has run at least once.
		if(findProductList == null ||  findProductList.Count == 0)
		{
			return false;
		}
		foreach(US_ItemPriceSet set in findProductList)
		{
			if(set.sku == id)
			{
				return true;
			}
		}
		return false;
	}
	
	
	public bool CheckAndroidProductId(string id)
	{
		if(ItemPrices == null || ItemPrices.ItemList == null|| ItemPrices.ItemList.Count == 0)
		{
			return false;
		}
		foreach(ItemPriceSet set in ItemPrices.ItemList)
		{
			if(set.sku == id)
			{
				return true;
			}
		}
		return false;
	}

	public void AddItemList(ListItemShop itemShop)
	{
		// A shop already in the list is not added again. The list is emptied after productInfo
		// refreshes its shops.
		if(itemShops.Contains(itemShop))
		{
			return;
		}
		itemShops.Add(itemShop);
	}

	public void productInfo(string jsonStr)
	{
		if(USItemPrices == null)
		{
			return ;
		}
		USItemPrices = JSONSerializer.Deserialize<US_ItemPriceSetList>(jsonStr);
		// Entries are appended on every call, so repeated productInfo calls keep the older entries
		// alongside the new ones.
		findProductList.Add(USItemPrices.ItemList0);
		findProductList.Add(USItemPrices.ItemList1);
		findProductList.Add(USItemPrices.ItemList2);
		findProductList.Add(USItemPrices.ItemList3);
		findProductList.Add(USItemPrices.ItemList4);
		findProductList.Add(USItemPrices.ItemList5);
		findProductList.Add(USItemPrices.ItemList6);
		foreach(ListItemShop itemShop in itemShops)
		{
			if(itemShop == null)
			{
				continue;
			}
			itemShop.ChangeText();
		}
		// Shops are refreshed once and then forgotten; a shop added later waits for the next
		// productInfo call.
		itemShops.Clear();
	}
		
	public string GetItemMarketCurrencyCodeByProductId(string productId)
	{
		// Returns an empty string when no price data is loaded or no sku matches.
		if(ItemPrices == null || ItemPrices.ItemList.Count == 0)
		{
			return string.Empty;
		}
        
        ItemPriceSet itemSetData = ItemPrices.ItemList.Find((ItemPriceSet c) =>
        {
            return c.sku == productId;
        });

        if (itemSetData != null) {
            return itemSetData.currency_code;
        }

		return string.Empty;
	}
	
	public string GetItemMarketPrice(string productId)
	{
        // Returns an empty string for an unknown sku instead of null.
        ItemPriceSet itemSetData = ItemPrices.ItemList.Find((ItemPriceSet c) =>
        {
            return c.sku == productId;
        });

        if(itemSetData != null){
            return itemSetData.price;
		}
		
		return string.Empty;
	}
}
