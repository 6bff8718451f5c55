/*
 * Collects what a quest result response returns: updated user data, gold, drop rewards, event
 * rewards, experience values, story and tutorial state, achievements, event rank and point
 * progress, and sub-quest data. The nested records split rewards into drops and event rewards.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class QuestResultModel : BaseModel<QuestResultModel>
{
    public MyModel my;
    public int getGold;
    public ResultRewardModel reward;
    public List<EventRewardModel> eventRewards;
    public int story;
    public int storyAssetVersion;
    public List<int> exps;
    /// <summary>
    /// This int and attribute string have the same shape that the RewardModel(int, string)
    /// constructor parses.
    /// </summary>
    public int rewardItemType;
    public string rewardItemAttributes;
    public MyModel partner;
    public bool canFollow;
    public int dispPanel;
    public int tutorialFlag;
    public List<AchievementModel> achievements;
    public int faceId;  // 0で非抽選
    public string tips;
    public EventRankModel totalRank;
    public EventAreaPointModel continuousPoint;
    public List<SubQuestModel> sub;
	public List<UserUSPresentModel> compReward;

	public int nextStageId;	// 次のステージのステージID
}

[Serializable]
public class EventRankModel
{
    public int prev;
    public int current;
}

[Serializable]
public class EventAreaPointModel
{
    public int previousTurn;
    public int currentTurn;
    public int next;
    public int maxTurn;
}

[Serializable]
public class ResultRewardModel
{
    public int experience;
    public List<EquipmentModel> equipments;
    public int money;
    public List<ItemModel> items;

	// レシピ関連は usersu_present に集約
	public int dropPieceNo;			// 0で非抽選
	public RecipeModel recipe;	// ドロップしたレシピ
}

[Serializable]
public class EventRewardModel
{
	/// <summary>
	/// Unlike ResultRewardModel, each event reward carries its own title, message and gem and coin
	/// amounts.
	/// </summary>
	public string title;
	public string message;
	public int gem;
	public int coin;
	public List<ItemModel> items;
	public List<ConsumableModel> consumables;
	public List<EquipmentModel> equipments;
	public List<ElementModel> elements;
}
