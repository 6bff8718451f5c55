/*
 * These are logic-free serializable bonus classes. BonusDataModel lists model names with a version
 * and carries a BonusRewardModel, which pairs money with turn-ranged entries. Each
 * TurnRewardItemModel spans fromTurn to toTurn and holds item and equipment lists plus an
 * isEquipment flag that defaults to false. BonusRewardEquipmentModel extends RewardEquipmentModel
 * with gender and first.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class BonusDataModel
{
    public List<string> models;
    public int modelVersion;
    public BonusRewardModel bonusReward;
}

[Serializable]
public class BonusRewardModel
{
    public int money;
    public List<TurnRewardItemModel> turnItems;
}

[Serializable]
public class BonusRewardEquipmentModel : RewardEquipmentModel
{
    public int gender;
    public bool first;
}

[Serializable]
public class BonusRewardItemModel
{
    public int rate;
    public List<ItemModel> items;
    public List<BonusRewardEquipmentModel> equipments;
    public bool isEquipment = false;
    public string iconName;
    public bool isShowIcon = true;
}

[Serializable]
public class TurnRewardItemModel
{
    public int fromTurn;
    public int toTurn;
    public string model;
    public int modelVersion;
    public List<ItemModel> items;
    public List<BonusRewardEquipmentModel> equipments;
    public bool isEquipment = false;
}
