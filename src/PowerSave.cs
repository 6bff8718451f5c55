/*
 * Serializable containers for store item price data. One form holds a list of any length. The
 * other has seven fixed slots whose entries keep the price in a field named kakaku.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ItemPriceSetList
{
    public List<ItemPriceSet> ItemList = new List<ItemPriceSet>();
}

[Serializable]
public class ItemPriceSet
{
    public string sku;
    /// <summary>
    /// The price is held as a string, so callers must parse it before doing arithmetic.
    /// </summary>
    public string price;
    public string title;
    public string description;
    public string currency_code;
}

[Serializable]
public class US_ItemPriceSetList
{
    public US_ItemPriceSet ItemList0;
    public US_ItemPriceSet ItemList1;
    public US_ItemPriceSet ItemList2;
    public US_ItemPriceSet ItemList3;
    public US_ItemPriceSet ItemList4;
    public US_ItemPriceSet ItemList5;
    public US_ItemPriceSet ItemList6;
}

[Serializable]
public class US_ItemPriceSet
{
    public string title;
    public string kakaku;
    public string currency_code;
    public string sku;
}
