/*
 * Wraps one present record and answers display questions about its reward. The numeric type and
 * comma-separated attributes string are parsed into a RewardModel on first use and reused
 * afterwards, and every getter switches on that model's type to pick the matching payload. Text
 * getters return an empty string and model getters return null for types they do not handle.
 */
using System;

[Serializable]
public class PresentModel
{
    public string id;
    public string text;
    public int createdAt;
    public int type;
    public string attributes;

    private RewardModel _rewardModel;
    /// <summary>
    /// The model is built once from type and attributes; changes to either after the first access
    /// are not seen.
    /// </summary>
    private RewardModel rewardModel
    {
        get
        {
            if (_rewardModel == null)
            {
                _rewardModel = new RewardModel(type, attributes);
            }
            return _rewardModel;
        }
    }

    public RewardModel.TYPE GetRewardType()
    {
        return rewardModel.Type;
    }
    public string GetItemDescriptionText()
    {
        string ret = string.Empty;
        switch (rewardModel.Type)
        {
        case RewardModel.TYPE.COIN:
            // Currency types pair a localized label with the amount, so a COIN present with
            // attributes 500 reads as the money label followed by x500; text that does not parse
            // as an int gives x0.
            ret = GameString.GetString(Message.Common_msg.SYS_MONEY, -1) + " x" + rewardModel.Coin.ToString();
            break;
        case RewardModel.TYPE.GEM:
            ret = GameString.GetString(Message.Common_msg.SYS_CRYSTAL, -1) + " x" + rewardModel.Gem.ToString();
            break;
        case RewardModel.TYPE.MATE:
            ret = GameString.GetString(Message.Common_msg.SYS_FP, -1) + " x" + rewardModel.Mate.ToString();
            break;
        case RewardModel.TYPE.EQUIP:
            // Object rewards use their parsed name, so EQUIP attributes Blade,2,3,w_x_01,4,1 read
            // as Blade x4; if the sub-reward had too few fields its name is null and the text is
            // just a space followed by x0.
            ret = rewardModel.Equip.Name + " x" + rewardModel.Equip.Num.ToString();
            break;
        case RewardModel.TYPE.ITEM:
            ret = rewardModel.Item.Name + " x" + rewardModel.Item.Num.ToString();
            break;
        case RewardModel.TYPE.ELEMENT:
            ret = rewardModel.Element.Name + " x" + rewardModel.Element.Num.ToString();
            break;
        case RewardModel.TYPE.CONSUMABLE:
            ret = rewardModel.Consumable.Name + " x" + rewardModel.Consumable.Num.ToString();
            break;
        }
        // ERROR, MAX or any unhandled type number falls through and yields an empty string.
        return ret;
    }

    public string GetMessagetext()
    {
        return text;
    }

    public string GetElapsedTimeText()
    {
        return TimeUtil.GetElapsedTimeText(createdAt);
    }

    
    /// <summary>
    /// Returns a new EquipmentModel only for EQUIP rewards and null for every other type; the
    /// reward's count is not copied.
    /// </summary>
    public EquipmentModel GetEquipmentModel()
    {
        switch(rewardModel.Type)
        {
        case RewardModel.TYPE.EQUIP:
            return rewardModel.Equip.ToEquipmentModel();
        default:
            break;
        }
        return null;
    }
    
    public ItemModel GetItemModel()
    {
        switch(rewardModel.Type)
        {
        case RewardModel.TYPE.ITEM:
            // The returned ItemModel keeps its default count of 1 rather than the reward's number.
            return rewardModel.Item.ToItemModel();
        default:
            break;
        }
        return null;
    }
    
    
    public ElementModel GetElementModel()
    {
        switch(rewardModel.Type)
        {
        case RewardModel.TYPE.ELEMENT:
            return rewardModel.Element.ToElementModel();
        default:
            break;
        }
        return null;
    }

    public ConsumableModel GetConsumableModel()
    {
        switch (rewardModel.Type)
        {
        case RewardModel.TYPE.CONSUMABLE:
            return rewardModel.Consumable.ToConsumableModel();
        default:
            break;
        }
        return null;
    }


    /// <summary>
    /// Same type dispatch as GetItemDescriptionText, but without the count.
    /// </summary>
    public string GetItemName()
    {
        string ret = string.Empty;
        switch (rewardModel.Type)
        {
        case RewardModel.TYPE.COIN:
            ret = GameString.GetString(Message.Common_msg.SYS_MONEY, -1);
            break;
        case RewardModel.TYPE.GEM:
            ret = GameString.GetString(Message.Common_msg.SYS_CRYSTAL, -1);
            break;
        case RewardModel.TYPE.MATE:
            ret = GameString.GetString(Message.Common_msg.SYS_FP, -1);
            break;
        case RewardModel.TYPE.EQUIP:
            ret = rewardModel.Equip.Name;
            break;
        case RewardModel.TYPE.ITEM:
            ret = rewardModel.Item.Name;
            break;
        case RewardModel.TYPE.ELEMENT:
            ret = rewardModel.Element.Name;
            break;
        case RewardModel.TYPE.CONSUMABLE:
            ret = rewardModel.Consumable.Name;
            break;
        }
        return ret;
    }
    /// <summary>
    /// Returns the count alone from the same parsed values, and empty text for unhandled types.
    /// </summary>
    public string GetItemCountText()
    {
        string ret = string.Empty;
        switch (rewardModel.Type)
        {
        case RewardModel.TYPE.COIN:
            ret = rewardModel.Coin.ToString();
            break;
        case RewardModel.TYPE.GEM:
            ret = rewardModel.Gem.ToString();
            break;
        case RewardModel.TYPE.MATE:
            ret = rewardModel.Mate.ToString();
            break;
        case RewardModel.TYPE.EQUIP:
            ret = rewardModel.Equip.Num.ToString();
            break;
        case RewardModel.TYPE.ITEM:
            ret = rewardModel.Item.Num.ToString();
            break;
        case RewardModel.TYPE.ELEMENT:
            ret = rewardModel.Element.Num.ToString();
            break;
        case RewardModel.TYPE.CONSUMABLE:
            ret = rewardModel.Consumable.Num.ToString();
            break;
        }
        return ret;
    }
}
