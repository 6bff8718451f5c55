/*
 * Equipment gacha page data: a ShopItems array, a first-spin-today flag, a base asset bundle path
 * and terms of use. Each ShopItems entry describes one gacha with its time window, offered and
 * recommended equipment, asset bundles, price and retry state. Its helpers match the ad id list
 * and the recommended list against the offered equipment by equipmentId.
 */
using System;
using UnityEngine;

/// <summary>
/// 仕様書においては、「装備ガチャ」ページの配列そのものも表している。
/// </summary>
[System.Serializable]
public class GachaItemsModel : BaseModel<GachaItemsModel> {
  public ShopItems[] si;		               // 装備ガチャの配列
  public bool ft;			// 装備ガチャをまわすのが本日初めてかどうか
  public string abc;									//ベースとなるアセットバンドルのパス
  public string tou;			// Terms Of Use

  public ShopItems[] shopItems {
    get {
      return this.si;
    }
  }
  public bool firstWatching {
    get {
      return this.ft;
    }
  }
  public string termsOfUse {
    get {
      return this.tou;
    }
  }
}

public class ShopItems  {
    public int id;									//装備ガチャのID。
    public int sAt;									//開始時間
    public int eAt;									//終了時間
    public System.Collections.Generic.List<EquipmentModel> eqs;	//提供される可能性のある装備の情報
    public System.Collections.Generic.List<EquipmentModel> reqs;										//おすすめ装備
    public string ap;																									//アセットバンドルのパス
    public int av;																										//アセットバンドルのバージョン
    public string sap;																								//スライム用アセットバンドルのパス
    public int sav;																										//スライム用アセットバンドルのバージョン
    public string cap;																								//馬車用アセットバンドルのパス
    public int cav;																										//馬車用アセットバンドルのバージョン
    public System.Collections.Generic.List<int> ifa;	//広告に出すID
    public int pr;																										//ガチャ単価
    public string endTxt;																							//ガチャ終了時間表示文字
    public string nm;                                                                 //ガチャ名
    public string retryMessage;     //よわいドロップ装備へのリトライメッセージ。nullはリトライ抽選に当たっていない
    public bool canRetry;           //よわいドロップ装備へのリトライボタンを押す事ができるかどうか、trueなら押せる

    /// <summary>
    /// Ad（おすすめ出現装備）は4個まで。
    /// </summary>
    public System.Collections.Generic.List<EquipmentModel> GetEquipmentsForAd() {
      // Walks the ad ids in order and keeps those found in the offered list, up to four. With ids
      // [5, 9, 7, 3, 8] and 9 not offered, the result is 5, 7, 3, 8.
      var result = new System.Collections.Generic.List<EquipmentModel>();
      // A missing offered list or ad list gives an empty list, not null.
      if (equipments == null || equipmentIdsForAd == null) {
        return result;
      }
      foreach (int adId in equipmentIdsForAd) {
        // The count check comes before the lookup, so at most four are added.
        if (result.Count >= 4) {
          break;
        }
        // A repeated ad id adds the same equipment again.
        EquipmentModel adEquipment = equipments.Find (e => e.equipmentId == adId);
        if (adEquipment != null) {
          result.Add (adEquipment);
        }
      }
      return result;
    }
    public System.Collections.Generic.List<EquipmentModel> GetEquipmentsForRecommended() {
      // Returns the stored list itself, which may be null.
      return recommendedEquipments;
    }

    /// <summary>
    /// Maps each recommended equipmentId to whether the offered list has equipment with that id;
    /// repeated ids just rewrite the same entry.
    /// </summary>
    public System.Collections.Generic.Dictionary<int, bool> GetIsNewDictionary() {
      var dictionary = new System.Collections.Generic.Dictionary<int, bool>();
      if (recommendedEquipments == null) {
        // A missing recommended list is logged as an error and gives an empty map.
        Debug.LogError ("[GachaItemsModel] recommendedEquipments == null");
        return dictionary;
      }
      foreach(EquipmentModel recommendedEquipment in recommendedEquipments) {
      // The offered list must be non-null here, or Find throws.
      EquipmentModel targetEquipment = equipments .Find (e => recommendedEquipment.equipmentId == e.equipmentId);
        dictionary [recommendedEquipment.equipmentId] = !(targetEquipment == null);
        Debug.Log ("recommendedEquipment.equipmentId :"+recommendedEquipment.equipmentId +" = "+ dictionary [recommendedEquipment.equipmentId]);
      }
      return dictionary;
    }

    /// <summary>
    /// The getters below return the raw fields unchanged.
    /// </summary>
    public int startAt {
        get {
            return this.sAt;
        }
    }

    public int endAt {
        get {
            return this.eAt;
        }
    }

    public System.Collections.Generic.List<EquipmentModel> equipments {
        get {
            return this.eqs;
        }
    }

    /// <summary>
    /// サーバによっておすすめ装備を最低１個しか保持していない場合があるので注意
    /// </summary>
    public System.Collections.Generic.List<EquipmentModel> recommendedEquipments {
        get {
            return this.reqs;
        }
    }

    public string AssetBundlePath {
        get {
            return this.ap;
        }
    }

    public int AssetBundleVersion {
        get {
            return this.av;
        }
    }

    public string slimeAssetPath {
        get {
            return this.sap;
        }
    }

    public int slimeAssetVersion {
        get {
            return this.sav;
        }
    }

    public string carAssetPath {
        get {
            return this.cap;
        }
    }

    public int carAssetVersion {
        get {
            return this.cav;
        }
    }

    public System.Collections.Generic.List<int> equipmentIdsForAd {
        get {
            return this.ifa;
        }
    }

    public int price {
        get {
            return this.pr;
        }
    }

    public string endDateText {
        get {
            return this.endTxt;
        }
    }

    public string name {
      get {
          return this.nm;
      }
    }
}
