/*
 * Lists purchasable gold products, each with its id, amounts, price, display strings and image
 * info, along with a MyExtModel.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PurchaseItemListModel: BaseModel<PurchaseItemListModel>
{
    public List<PurchaseItemModel> goldItems;
    public MyExtModel myExt;
}

[Serializable]
public class PurchaseItemModel
{
    public string productId;
    public int goldCount;
    /// <summary>
    /// The display strings start empty rather than null.
    /// </summary>
    public string goldCountStr = string.Empty;
    public float price;
    public string priceStr = string.Empty;
    public string message;
    public int bonusCount;
    public ImageInfoModel imageInfo;
}
