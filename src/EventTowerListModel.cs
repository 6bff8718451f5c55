/*
 * Carries a tower event's floor list together with the asset paths and versions for its title,
 * background, celebration, list items and buttons. Reading Stages copies the list's Unit into
 * every stage, so stage names use that unit. The image getters pair a path with its version in a
 * new ImageInfoModel.
 */
using System.Collections.Generic;

[System.Serializable]
public class EventTowerListModel : BaseModel<EventTowerListModel> {
  public List<EventTowerStageModel> lst;
                                         // 帰り値 - Floorsと呼ばれている階層一覧
  public string bi;                           // タイトル画像(初期値undefined)
  public int biv;                           // 画像バージョン
  public int hid;                           // ニュースID
  public int rid;                           // ランキングID
  public string ba;                           // 背景用アセットパス
  public int bav;                           // アセットバージョン
  public string ca;                           // 凱旋演出アセットパス：典型的には敵を倒したときの祝いエフェクト
  public int cav;                           // アセットバージョン
  public string liab;                           // リストアイテム用アセットパス
  public int liabv;                           // アセットバージョン
  public string hnbp;                           // ヘルプニュースボタン画像パス
  public int hnbv;                           // 画像バージョン
  public string rnbp;                           // ランキングボタン画像パス
  public int rnbv;                           // 画像バージョン
  public string unit;                           // 単位
  public bool maxStage;                           // 全てクリア済であればtrue

  public EventTowerListModel() {
  }

  public List<EventTowerStageModel> Stages {
    get {
      // Runs on each read and writes Unit into every stage; lst must be non-null or this throws.
      lst.ForEach(s => s.Unit = Unit);
      return lst;
    }
  }
  public ImageInfoModel TitleImage {
    get {
      // Returns a fresh object on each call; scale and offset stay at zero.
      ImageInfoModel ret = new ImageInfoModel();
      ret.imagePath = this.bi;
      ret.imageVersion = this.biv;
      return ret;
    }
  }
  public int NewsId {
    get {return this.hid;}
  }
  public int RankingId {
    get {return this.rid;}
  }
  public string BackgroundAsset {
    get {return this.ba;}
  }
  public int BackgroundAssetVersion {
    get {return this.bav;}
  }
  public string CelebrationAsset {
    get {return this.ca;}
  }
  public int CelebrationAssetVersion {
    get {return this.cav;}
  }
  public string ListItemAssetBundle {
    get {return this.liab;}
  }
  public int ListItemAssetBundleVersion {
    get {return this.liabv;}
  }
  /// <summary>
  /// Uses the same path-and-version pairing as TitleImage.
  /// </summary>
  public ImageInfoModel HelpNewsButtonImage {
    get {
      var ret = new ImageInfoModel();
      ret.imagePath = this.hnbp;
      ret.imageVersion = this.hnbv;
      return ret;
    }
  }
  public ImageInfoModel RankNewsButtonImage {
    get {
      var ret = new ImageInfoModel();
      ret.imagePath = this.rnbp;
      ret.imageVersion = this.rnbv;
      return ret;
    }
  }
  public string Unit {
    get {
      // Falls back to "Floor" when unit is null or empty.
      return string.IsNullOrEmpty(unit) ? "Floor" : unit;
    }
  }
  public bool MaxStage {
    get {
      return maxStage;
    }
  }

  /// <summary>
  /// Builds six stages through EventTowerStageModel.Debug_Mock with stage values 10 to 60, and sets
  /// only the news id, ranking id and title image; other fields keep their defaults.
  /// </summary>
  public static EventTowerListModel Debug_Mock() {
    var ret = new EventTowerListModel();
    List<EventTowerStageModel> stages = new List<EventTowerStageModel> ();
    IntHelper.Times (6, (int i) => {
      stages.Add (EventTowerStageModel.Debug_Mock((i + 1) * 10, 10));
    });
    ret.lst = stages;
    ret.hid = 60;
    ret.rid = 20;
    ret.bi = "/dungeon/quest_btn_20140906.png";
    return ret;
  }
}
