/*
 * Plain public-field models for starting a battle. UserBattleModel gathers the deck, battle and
 * environment data, the parameter index path and version, tutorial state and achievements. It also
 * holds the pre-battle talk event, continue campaign info, the event token and continuous-clear
 * data. The remaining classes describe rewards for clearing a phase, one equipment reward and a
 * bonus enemy's items.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class UserBattleModel : BaseModel<UserBattleModel>
{
	public List<CharaModel> deck;

	public BattleModel battle;

    public EnvironmentModel environment;

	public string parameterIndexPath;
	public int parameterIndexVersion;
	public string parameterIndexCK;

	public int tutorialFlag;
	public List<BattleTutorialModel> tutorials;
	public AchievementModel achievement;

	// prebattle talk
	public int pretalkevent;
	public int pretalkeventVersion;

	public ContinueCampaignInfoModel continueCampaignInfo;

	public int resist_version;
	public int equiptypeparamVersion;

    public string eventToken;

    // クエスト連続クリアのクライアント再実行用
    public EventAreaPointModel continuousPoint;
    public EventRewardModel continuousReward;
    public bool maxStage;

    // 連続クリア中のボス戦フラグ（スロース用）
    public bool isBossStage;

	public int crabv;
	public int grabv;
}

/// <summary>
/// フェイズクリア時の獲得商品情報
/// </summary>
[Serializable]
public class PhaseRewardModel
{
	public int money;
	public int experience;
	public int moneyBag;
	public RewardEquipmentModel equipment;
	public List<ItemModel> items;
}

/// <summary>
/// 装備モデルデータ
/// </summary>
[Serializable]
public class RewardEquipmentModel
{
	public int id;
	public string model;
	public int rarity;
	/// <summary>
	/// Starts at 1 rather than 0 in a newly created instance.
	/// </summary>
	public int count = 1;
}

/// <summary>
/// ボーナス敵モデルデータ
/// </summary>
[Serializable]
public class BonusEnemyModel
{
	public int id;
	public List<ItemModel> items;
}
