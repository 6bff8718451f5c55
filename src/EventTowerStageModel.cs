/*
 * Describes one tower stage: its boss, starting stage, lock, current and cleared flags, quest data
 * and rewards. Display strings are built from these fields, with Unit supplied by
 * EventTowerListModel.Stages. A list screen can attach quest and reward button callbacks through
 * SetOnButtonPressedDelegates and read them back through the two Action properties.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EventTowerStageModel : IQuestData {
  public int bid;                     // EventBossId 戦う敵キャラを管理するID
  public int ssid;                    // 開始するステージのID
  public int ss;                      // 開始するステージ表示用
  public bool isloc;                 // このステージはロック中かどうか
  public bool iscur;                 // 現在挑戦中のステージであるかどうか
  public bool isclr;                 // クリア済みかどうか
  public string bi;                             // EventBossのアセットパス
  public int biv;                    // EventBossのアセットバージョン
  public QuestDataModel qst;                    // クエストの名前と必要行動力
  public List<EventRewardModel> rwd;                     // 獲得できるEventScoreとDJPOINT

  public EventTowerStageModel(){}

  public int BossId {
    get {
      return this.bid;
    }
  }
  public string Name {
    get {
    // With Unit "Floor" and ss 30 this gives "Starting Floor : 30"; an unset Unit leaves an empty
    // gap.
    return String.Format("Starting {0} : {1}", Unit, StartingStage);
    }
  }
  public int StartingStageId {
    get {
      return this.ssid;
    }
  }
  int StartingStage {
    get {
      return this.ss;
    }
  }
  public bool IsLocked {
    get {
      return this.isloc;
    }
  }
  public bool IsCurrent {
    get {
      return this.iscur;
    }
  }
  public bool IsCleared {
    get {
      return this.isclr;
    }
  }
  public string Boss {
    get {
      return this.bi;
    }
  }
  public int BossVersion {
    get {
      return this.biv;
    }
  }
  public string StageName {
    get {
      // Both quest getters need qst to be set, or they throw.
      return this.qst.Name;
    }
  }
  public int RequiredAction {
    get {
      return this.qst.RequiredAction;
    }
  }
  public EventRewardModel Rewards {
    get {
      // Only the first reward is exposed; the result is null when the list is missing or empty.
      return rwd == null || rwd.Count <= 0 ? null : rwd[0];
    }
  }
  public string DetailNewsPath {
    get {
      // For bid 7 this yields "/eventtower/bossreward?bossId=7".
      return "/eventtower/bossreward?bossId=" + BossId.ToString();
    }
  }

  public string Unit {
    get;
    set;
  }

  public Action<EventTowerStageModel> ButtonQuestPressed {
    get {
      // Null until SetOnButtonPressedDelegates has been called.
      return buttonQuestPressed;
    }
  }

  public Action<EventTowerStageModel> ButtonRewardPressed {
    get {
      return buttonRewardPressed;
    }
  }

  public void SetOnButtonPressedDelegates(Action<EventTowerStageModel> buttonQuestPressed, Action<EventTowerStageModel> buttonRewardPressed) {
    this.buttonQuestPressed = buttonQuestPressed;
    this.buttonRewardPressed = buttonRewardPressed;
  }

  /// <summary>
  /// Builds a stage with a boss image and one reward made of coins, gems, a title and a message;
  /// the stage, quest and flags keep their defaults.
  /// </summary>
  public static EventTowerStageModel Debug_Mock (int stage, int interval) {
    var ret = new EventTowerStageModel ();
    ret.bi = "i_10019_40.png";
    ret.biv = 1;

    var rewards = new List<EventRewardModel> ();
    var e0 = new EventRewardModel ();
    e0.coin = 10000;
    e0.gem = 10;
    e0.title = "REward!!!!!";
    e0.message = "Message Message!!!!!";
    rewards.Add (e0);

    ret.rwd = rewards;

    return ret;
  }
  Action<EventTowerStageModel> buttonQuestPressed;
  Action<EventTowerStageModel> buttonRewardPressed;
}
