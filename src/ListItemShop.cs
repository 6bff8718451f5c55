/*
 * Fills a shop row for a purchasable gem pack with its name, gem count, an optional message, an
 * icon index and a price. The price comes from the store through ShopReceiver once that product's
 * data is ready. Otherwise the row registers itself with ShopReceiver and shows "---" until
 * ChangeText runs. ChangeText falls back to a locally formatted price when either the currency
 * code or the store price is empty.
 */
using UnityEngine;
using System;

public class ListItemShop : ListItemBase
{
    #region SerializeField

    [SerializeField]
    ToggleImage m_Icon;

    [SerializeField]
    TextMesh m_ItemName;

    [SerializeField]
    TextMesh m_Num;

	[SerializeField]
	TextMesh m_Price;

	[SerializeField]
	TextMeshHelper m_Message;

	[SerializeField]
	EX2D_Button m_Button;

	[SerializeField] PrefabLocator _messageImageSpriteLocator;

    #endregion

    #region Private Memberss

    PurchaseItemModel m_Model;

	#endregion
	
	#region Public Members
    
    #endregion
    
    #region Private Methods

    #endregion

    #region Public Methods
	
	public void SetData(PurchaseItemModel model, int index)
    {
		m_ItemName.text = GameString.GetString(Message.Common_msg.SYS_CRYSTAL);
        m_Num.text = model.goldCount.ToString();

        // A server message wins over bonus text; a bonus of 1 shows "+1Gem" and 3 shows "+3Gems".
        if (!string.IsNullOrEmpty(model.message))
        {
            m_Message.gameObject.SetActive(true);
            m_Message.SetText(model.message);
        }
        else if (model.bonusCount > 0)
        {
            m_Message.gameObject.SetActive(true);
            string word = model.bonusCount < 2 ? "Gem" : "Gems";
            m_Message.SetText(string.Format("+{0}{1}", model.bonusCount, word));
        }
        else
        {
            m_Message.gameObject.SetActive(false);
        }
        
        if (m_Icon != null)
        {
            m_Icon.SetIndex(index);
        }

		// Stored before ChangeText, which reads this model's product id.
		m_Model = model;

		// Android の場合
		if(Singleton<ShopReceiver>.I.CheckAndroidProductId(model.productId)) {
			// already getproducts complete.
			ChangeText();
		} 
		// iPhone かつ GetProductsが未完了の場合
		else {
			// リストに自信を登録しイベント発火を受けて価格表示を更新する
			Singleton<ShopReceiver>.I.AddItemList(this);
			m_Price.text = "---";
		}

		m_MessageImageSprite.StartLoadImage(model.imageInfo, true, null);
	}

	/// <summary>
	/// 価格表示テキストを更新
	/// </summary>
	public void ChangeText()
	{
		string codeStr = Singleton<ShopReceiver>.I.GetItemMarketCurrencyCodeByProductId(m_Model.productId);
		string costStr = Singleton<ShopReceiver>.I.GetItemMarketPrice(m_Model.productId);
		// 配列の参照は厳禁、不定の値を返す場合があるので。
		if(codeStr == string.Empty || costStr == string.Empty)
		{
			// 独自の表示にする
			string str = GameString.GetString(Message.Common_msg.ITEM_PRICE_FORMAT).Replace("?", "¥");
			m_Price.text = string.Format(str, m_Model.price.ToString("F2"));
		}
		else
		{
			// ストアから取れたものを表示
			m_Price.text = codeStr + " " + costStr;
		}
	}

	/// <summary>
	/// Looks up the locator's instance on every access.
	/// </summary>
	DynamicLoadableImageSprite m_MessageImageSprite {
		get { return _messageImageSpriteLocator.GetInstance<DynamicLoadableImageSprite>(); }
	}

	/// <summary>
	/// ボタンのデリゲートにコールバッククラスを登録
	/// </summary>
	public void SetButtonCallback(GameObject go) {
		m_Button.CallBackClass = go;
	}

	public PurchaseItemModel Model {
		get { return m_Model; }
	}

    #endregion
}
