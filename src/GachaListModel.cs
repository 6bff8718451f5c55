/*
 * Gacha list screen data: banners in old and new form, gacha types, mannequin equipment and extra
 * player data. GachaType describes a gacha kind, GachaAdModel a banner's four showcased items, and
 * AdEquipmentModel one of those items.
 */
using System;
using System.Linq;
using System.Collections.Generic;

[System.Serializable]
public class GachaType {
					//ここから以下はMySQLに保存されていない、静的に決められたデータ。
	public int id;			//ガチャの種類のId
	public string name;		//ガチャの種類名
  public string type;     //gem または mate
  public string priceType;//gem または mate
  public int priceValue;  //値段
  public bool bonus;      //ボーナスがあるかどうか
}

[System.Serializable]
public class GachaListModel : BaseModel<GachaListModel> {
  public string abc;                    // ベースとなるアセットバンドルのパス
  public BannerModel banner;            // バナー情報OLD方式。
  public List<GachaAdModel> ad;         // ガチャバナー新方式対応.バナー切り替えに対応
  public List<GachaType> list;          // ガチャの一覧
  public List<EquipmentModel> mannequinModels;     //マネキン装備一覧
  public MyExtModel myExt;              // ミニマム追加分

  public GachaType GetGemGachaInfo() {
    // Returns the first entry with id 1, or null when there is none; list must be non-null.
    return list
      .Where (c => c.id == 1)
      .FirstOrDefault();
  }

  public GachaType GetMateGachaInfo() {
    // Same lookup for id 2.
    return list
      .Where ( c => c.id == 2 )
      .FirstOrDefault();
  }
}

[System.Serializable]
public class GachaAdModel {
  public string type;                     // ガチャの種類
  public string message;                  // ガチャの説明文
  public AdEquipmentModel weapon;         // ガチャから出現する武器
  public AdEquipmentModel head;           // ガチャから出現する頭
  public AdEquipmentModel body;           // ガチャから出現する体
  public AdEquipmentModel accessory;      // ガチャから出現するアクセサリ
}

[System.Serializable]
public class AdEquipmentModel {
  public string name;                     // 装備名
  public string model;                    // モデルアセット名
  public int modelVersion;        // モデルアセットバージョン
  public int cost;                      // 購入コスト
  public int material;                  // 希少装備かどうか 0 ：そうでない＋他　1＝希少装備
  public List<SkillModel> skills;         // スキル
  public int atk;							// 攻撃力
  public int def;							// 防御力
  public int hp;							// ＨＰ
}
