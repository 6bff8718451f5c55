/*
 * Holds the serialized settings of one battle phase: the main monster, two lookup keys, monster
 * level, reward totals, an extra phase, turn limits and a wall. It splits the coin, item and
 * equipment rewards among the objective enemies passed in. Monster lists and player locations are
 * looked up from the battle manager's parameter index by the main monster and both place keys. The
 * reward percent sums are computed on first use, with -1 meaning not yet computed. The running
 * counts of what was handed out can be saved to and restored from a quest reward status, so a
 * resumed quest continues the same split.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class PhaseData
{
    // -------------------
    // Serialize Variables

    [SerializeField]
    private CHARA_TYPE m_MainMonster;
    /// <summary>
    /// フェイズ情報を探すためのPlaceType。現在はクエストID
    /// </summary>
    [SerializeField]
    private int m_PlaceType;
    /// <summary>
    /// フェイズ情報を探すためのPlaceNo。現在はクエストフェイズID
    /// </summary>
    [SerializeField]
    private int m_PlaceNo;
    /// <summary>
    /// 同じクエストの中でクエストフェイズにより変化するモンスターのレベル。
    /// </summary>
    [SerializeField]
    private int m_MonsterLevel;
    [SerializeField]
    private PhaseIconController.PHASE_TYPE m_PhaseType;
    /// <summary>
    /// クエストで取れる総獲得硬貨枚数
    /// </summary>
    [SerializeField]
    private int m_Money;
    /// <summary>
    /// クエストで取れる総獲得経験値
    /// </summary>
    [SerializeField]
    private int m_Exp;

    /// <summary>
    /// クエストで取れるアイテム
    /// </summary>
    [SerializeField]
    List<ItemModel> m_Items = new List<ItemModel>();

    [SerializeField]
    private RewardEquipmentModel m_Equipment;
    /// <summary>
    /// 敵の初回攻撃を許可するか。主にボス戦用。
    /// </summary>
    [SerializeField]
    private bool m_AllowEnemyFirstAttack;
    [SerializeField]
    private PhaseData m_ExtraPhaseData;

    /// <summary>
    /// クエストターン制限
    /// </summary>
    [SerializeField]
    private int m_turnLimit = 0;

    /// <summary>
    /// ターン制限タイプ
    /// </summary>
    [SerializeField]
    private int m_turnType = 0;

    /// <summary>
    /// Not serialized; it is read and written only through ExtraCount.
    /// </summary>
    private int m_ExtraCount;
    [SerializeField]
    private WallData m_Wall;

    /// <summary>
    /// -1 means not yet summed. CalcRewardMoney fills it on its first call with the total
    /// RewardMoneyPer of the objective enemies, and keeps that value afterwards.
    /// </summary>
    private int m_SumMoneyPercent = -1;
    /// <summary>
    /// Same scheme as the money sum, filled by CalcRewardItem from RewardItemPer.
    /// </summary>
    private int m_SumItemPercent = -1;
    /// <summary>
    /// -1 means no equipment holder has been picked yet. GetRewardEquipment picks one, and
    /// RestoreDroppedRewardCount can overwrite it.
    /// </summary>
    private int m_DropCharaId = -1;

    // ------------------------
    // Public Variable property

    public CHARA_TYPE MainMonster
    {
        get { return this.m_MainMonster; }
        set { this.m_MainMonster = value; }
    }

    /// <summary>
    /// フェイズ情報を探すためのPlaceType。現在はクエストID
    /// </summary>
    public int PlaceType
    {
        get { return m_PlaceType; }
        set { m_PlaceType = value; }
    }

    /// <summary>
    /// フェイズ情報を探すためのPlaceNo。現在はクエストフェイズID
    /// </summary>
    public int PlaceNo
    {
        get { return m_PlaceNo; }
        set { m_PlaceNo = value; }
    }

    /// <summary>
    /// 同じクエストの中でクエストフェイズにより変化するモンスターのレベル。
    /// </summary>
    public int MonsterLevel
    {
        get { return m_MonsterLevel; }
        set { m_MonsterLevel = value; }
    }

    public PhaseIconController.PHASE_TYPE PhaseType
    {
        get { return this.m_PhaseType; }
        set { this.m_PhaseType = value; }
    }

    /// <summary>
    /// クエストで取れる総獲得硬貨枚数
    /// </summary>
    public int Money
    {
        get { return m_Money; }
        set { m_Money = value; }
    }

    /// <summary>
    /// クエストで取れる総獲得経験値
    /// </summary>
    public int Exp
    {
        get { return m_Exp; }
        set { m_Exp = value; }
    }

    /// <summary>
    /// クエストで取れるアイテム
    /// </summary>
    public List<ItemModel> Items
    {
        get { return m_Items; }
        set { m_Items = value; }
    }

    public RewardEquipmentModel Equipment
    {
        get { return m_Equipment; }
        set { m_Equipment = value; }
    }

    public bool AllowEnemyFirstAttack
    {
        get { return m_AllowEnemyFirstAttack; }
        set { m_AllowEnemyFirstAttack = value; }
    }

    /// <summary>
    /// 追加フェイズ情報。追加リストがない場合はnull。
    /// </summary>
    public PhaseData ExtraPhaseData
    {
        get { return m_ExtraPhaseData; }
        set { m_ExtraPhaseData = value; }
    }

    // ---------------------------------
    // ターン制限用パラメータです。

    public int turnLimit
    {
        get { return m_turnLimit; }
        set { m_turnLimit = value; }
    }

    public int turnType
    {
        get { return m_turnType; }
        set { m_turnType = value; }
    }

    // -------------
    // Public Method

    public List<Character> GetMonsterList()
    {
        // Each call repeats the parameter lookup with the same three keys used by
        // GetPlayerLocations.
        return Singleton<BattleManager>.I.ParameterIndex.GetPhaseParameter(this.m_MainMonster, this.m_PlaceType, this.m_PlaceNo).MonsterList;
    }

    public LocationParameter[] GetPlayerLocations()
    {
        return Singleton<BattleManager>.I.ParameterIndex.GetPhaseParameter(this.m_MainMonster, this.m_PlaceType, this.m_PlaceNo).PlayerLocation;
    }

    /// <summary>
    /// 取得済みの硬貨
    /// </summary>
    public int DroppedCoin { get; private set; }

    public int CalcRewardMoney(Monster chara)
    {
        BattleManager bm = Singleton<BattleManager>.I;
        if (this.m_SumMoneyPercent == -1)
        {
            m_SumMoneyPercent = 0;
            // Counts every objective enemy, defeated or not, because the sum stays fixed after the
            // first call.
            foreach (Monster mon in StageObjectUtils.Enemies<CharacterBase>(bm.StageObjectManager.Characters).Where(c => c.IsObjective == true))
            {
                m_SumMoneyPercent += mon.Parameter.RewardMoneyPer;
            }
        }
        // 最後のキャラなら残りのコインを配布する
        if (!StageObjectUtils.Enemies<CharacterBase>(bm.StageObjectManager.Characters).Alive().Where(c => c.IsObjective == true).Any())
        {
            // With no objective enemy alive, this call gets whatever the earlier shares left, so
            // the total handed out equals m_Money. For example, 100 coins with 42 already dropped
            // returns 58.
            int remainMoney = this.m_Money - DroppedCoin;
            // Setting the counter to the full amount makes any later call return 0 once all are
            // defeated.
            DroppedCoin = m_Money;
            return remainMoney;
        }
        if (m_Money > 0 && m_SumMoneyPercent > 0)
        {
            // The multiply and divide are integer, so the float cast and Floor change nothing.
            // Example: 100 coins, 30 of 70 percent gives 3000/70 = 42. A zero percent sum gives
            // no share here; the last enemy receives the remainder.
            int ret = (int)Math.Floor((float)(m_Money * chara.Parameter.RewardMoneyPer / m_SumMoneyPercent));
            // The running total is what the final remainder is taken from.
            DroppedCoin += ret;
            return ret;
        }
        return 0;
    }

    public int GetBonusMoney(Monster chara)
    {
        int charaID = MonsterUtils.GetLevelID(chara);
        return 0;
    }

    /// <summary>
    /// ドロップ済みのアイテム
    /// </summary>
    public int DroppedItemModelIdx { get; private set; }
    public int DroppedItemCount { get; private set; }

    public List<ItemModel> CalcRewardItem(Monster chara)
    {
        BattleManager bm = Singleton<BattleManager>.I;
        if (m_SumItemPercent == -1)
        {
            m_SumItemPercent = 0;
            foreach (Monster mon in StageObjectUtils.Enemies<CharacterBase>(bm.StageObjectManager.Characters).Where(c => c.IsObjective == true))
            {
                m_SumItemPercent += mon.Parameter.RewardItemPer;
            }
        }
        // Once the index reaches the end of the list, every item has been handed out, and null is
        // returned rather than an empty list.
        if (DroppedItemModelIdx >= m_Items.Count)
        {
            return null;
        }
        int dropCount = 0;
        if (!StageObjectUtils.Enemies<CharacterBase>(bm.StageObjectManager.Characters).Alive().Where(c => c.IsObjective == true).Any())
        {
            // 最後のキャラなら残りのアイテムを配布する
            dropCount = m_Items.Count - DroppedItemModelIdx;
        }
        else if (m_SumItemPercent > 0)
        {
            // The math is integer before the cast. For example, 5 items with a share of 30 out of
            // 70 gives 150/70 = 2 items.
            dropCount = (int)Math.Floor((float)(m_Items.Count * chara.Parameter.RewardItemPer / m_SumItemPercent));
        }
        // Items are taken in list order starting where the previous call stopped. A dropCount of 0
        // yields an empty list and leaves the index unchanged.
        List<ItemModel> ret = m_Items.GetRange(DroppedItemModelIdx, dropCount);
        DroppedItemModelIdx += dropCount;
        // Holds the stack count of this call's items only, not a running total.
        DroppedItemCount = ret.Sum(i => i.count);
        return ret;
    }

    /// <summary>
    /// Returns the items of the first bonus enemy entry whose id matches the monster's level ID.
    /// The entry's own list is returned. With no bonus data, no match or a null item list, a new
    /// empty list is returned.
    /// </summary>
    public List<ItemModel> GetBonusItem(Monster chara)
    {
        int charaID = MonsterUtils.GetLevelID(chara);
        List<ItemModel> ret = new List<ItemModel>();
        if (Singleton<BattleManager>.I.BattleData.BonusEnemy != null && Singleton<BattleManager>.I.BattleData.BonusEnemy.Count > 0)
        {
            BonusEnemyModel bm = Singleton<BattleManager>.I.BattleData.BonusEnemy.Where(m => m.id == charaID).FirstOrDefault();
            if (null != bm && null != bm.items)
            {
                ret = bm.items;
            }
        }
        return ret;
    }

    /// <summary>
    /// ドロップ済みのキャラクター
    /// </summary>
    public int DropCharaId
    {
        get
        {
            return m_DropCharaId;
        }
        private set
        {
            m_DropCharaId = value;
        }
    }
    public int DroppedEquipmentCount { get; private set; }

    /// <summary>
    /// ドロップ装備を取得する
    /// </summary>
    /// <param name="monster"></param>
    /// <returns></returns>
    public RewardEquipmentModel GetRewardEquipment(Monster monster)
    {
        //コインにつられてドロップ装備まで配布されてしまう不具合の為処置
        if (DropCharaId == -1)
        {
            // Takes the first objective enemy after Shuffle as the only equipment holder. The pick
            // is stored, so later calls compare against the same id and it can be saved.
            DropCharaId = StageObjectUtils.Enemies<CharacterBase>(Singleton<BattleManager>.I.StageObjectManager.Characters)
                .Where(c => c.IsObjective == true)
                .Shuffle()
                .FirstOrDefault()
                .Id;
        }
        if (monster.Id == DropCharaId)
        {
            // Equipment is given only when its model string is set, and each such call for the
            // chosen monster adds one to the count.
            if (!string.IsNullOrEmpty(m_Equipment.model))
            {
                DroppedEquipmentCount++;
                return m_Equipment;
            }
            else
            {
                return null;
            }
        }
        return null;
    }

    public RewardEquipmentModel GetBonusEquipment(Monster chara)
    {
        int charaID = MonsterUtils.GetLevelID(chara);
        return null;
    }

    /// <summary>
    /// 経験値/硬貨/アイテムのドロップ情報を、保存しているクエストステータスから読み込む
    /// </summary>
    public void RestoreDroppedRewardCount(QuestRewardStatus status)
    {
        // Restoring DropCharaId keeps the same enemy as the equipment holder after a resume. The
        // restored coin total keeps the last enemy's remainder correct.
        DroppedCoin = status.DroppedCoinCount;
        DroppedItemModelIdx = status.DroppedItemModelIdx;
        DroppedItemCount = status.DroppedItemCount;
        DropCharaId = status.DroppedEquipmentCharaID;
        DroppedEquipmentCount = status.DroppedEquipmentCount;
    }

    /// <summary>
    /// 経験値/硬貨/アイテムのドロップ情報を、保存しているクエストステータスに保存する
    /// </summary>
    public void SaveDroppedRewardCount(ref QuestRewardStatus status)
    {
        // Writes the same five counters that RestoreDroppedRewardCount reads. The status is passed
        // by ref, so the caller's variable receives them even if the type is a value type.
        status.DroppedCoinCount = this.DroppedCoin;
        status.DroppedItemModelIdx = this.DroppedItemModelIdx;
        status.DroppedItemCount = this.DroppedItemCount;
        status.DroppedEquipmentCharaID = this.DropCharaId;
        status.DroppedEquipmentCount = this.DroppedEquipmentCount;
    }

    public int ExtraCount
    {
        get
        {
            return m_ExtraCount;
        }

        set
        {
            m_ExtraCount = value;
        }
    }

    public WallData Wall
    {
        get
        {
            return this.m_Wall;
        }

        set
        {
            this.m_Wall = value;
        }
    }
}

/// <summary>
/// Serialized placement of the phase's wall: a path, 2D local position and scale, a rotation, a
/// version and an index.
/// </summary>
[Serializable]
public class WallData
{
    public int Version;
    public string Path;
    public Vector2 LocalPosition;
    public float LocalRotation;
    public Vector2 LocalScale;
    public int Index;
}
