using System;
using System.Collections.Generic;

[Serializable]
public class BattleModel
{
    public string dungeonName;
    public string questName;
    public List<BattleDataModel> battle; // バトル進行リスト

    public float version;

    //-------------------------------------------
    // モバデータ
    public List<EnemyModel> enemyModels;
    public bool disabledContinue; // trueだと回復、ワンモア禁止

    public int[] playerOffsetResist; // プレイヤー耐性
    public int[] enemyOffsetResist;  // モンスター（捕獲フィールドで共通）

    public int questType;  // 0[Normal(PvE通常)] 1[Training(強化合宿)] 2[PvP(カイバシン)] } ※EquipItemModelのverUpTypeと合わせてください。

    public List<SubQuestModel> sub; //必須モンスター

    public List<UserUSPresentModel> compReward; // クリア報酬 [0]:初クリア報酬 [1]:プレクリア報酬

    public BonusDataModel bonusData; //ボーナスゲージデータ
    public List<BonusEnemyModel> bonusEnemy; //ボーナスエネミー

    public List<FieldSynergy> fieldSynergy; // フィールドシナジー

    public BattleModel() {}

    public QuestType GetQuestType()
    {
        // The cast does no range check, so a questType with no matching QuestType member is
        // returned as that raw number instead of failing.
        return (QuestType)this.questType;
    }
}

[Serializable]
public class BattleDataModel
{
    public int phaseId;    // -1 の場合は未定義
    public int mainEnemy;  // 表示用敵ID
    public int layoutNo;   // ティラノのレイアウトNo
    public int level;      // 表示用レベル
    public int no;         // 戦闘回数
    public int phaseType;  // フェーズタイプ
    public string advice;  // 注意書き
    public PhaseRewardModel reward; // solo, coop用のフィールド進行報酬情報を保管するクラス

    public bool tutorial; // このデータ自体をスキップする
    public bool enemyFirstAttack; // エネミー先行攻撃
    /// <summary>
    /// Same type as the enclosing phase, so an extra phase can hold its own extra phase; ExtraPhase
    /// only returns this field.
    /// </summary>
    public BattleDataModel e; // Extra Phase
    public WallModel wall; //プレイヤーのオフセットバーに表示する行動停止オブジェクト

    // バトルタイムアタック / 制限時間
    public int turnLimit; // バトルタイムアタックの場合 1戦平均クリアターン数　制限時間の場合 制限時間
    public int turnType; //バトル表示ターン or 制限制時間(秒)

    public BattleDataModel() {}

    public BattleDataModel ExtraPhase { get { return e; } }
}
