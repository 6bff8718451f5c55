/*
 * Summarises the outcome of accepting presents by counting the returned entries. Status 1 counts
 * as accepted and status 2 as overflown, and the per-type helpers also require the entry's type
 * number to equal the RewardModel.TYPE value. Each call rescans items into a new list, so nothing
 * is cached.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PresentAcceptResultModel : BaseModel<PresentAcceptResultModel>
{
    public int total;
    public List<PresentAcceptedItemModel> items;

	public int GetAllAcceptedCount()
	{
		// Counts every accepted entry regardless of type; a null items list throws.
		List<PresentAcceptedItemModel> findList = items.FindAll(delegate(PresentAcceptedItemModel e) { return e.status == 1; });
		return findList.Count;
	}
	
	public int GetAllOverflownCount()
	{
		List<PresentAcceptedItemModel> findList = items.FindAll(delegate(PresentAcceptedItemModel e) { return e.status == 2; });
		return findList.Count;
	}
	
    public int GetAcceptedGemsCount()
    {
        return GetAcceptedCount(RewardModel.TYPE.GEM);
    }
    public int GetAcceptedCoinsCount()
    {
        return GetAcceptedCount(RewardModel.TYPE.COIN);
    }
    public int GetAcceptedMatesCount()
    {
        return GetAcceptedCount(RewardModel.TYPE.MATE);
    }
    public int GetAcceptedEquipmentsCount()
    {
        return GetAcceptedCount(RewardModel.TYPE.EQUIP);
    }
    public int GetAcceptedItemsCount()
    {
        return GetAcceptedCount(RewardModel.TYPE.ITEM);
    }
    public int GetAcceptedElementsCount()
    {
        return GetAcceptedCount(RewardModel.TYPE.ELEMENT);
    }
    public int GetAcceptedConsumablesCount()
    {
        return GetAcceptedCount(RewardModel.TYPE.CONSUMABLE);
    }

    private int GetAcceptedCount(RewardModel.TYPE type)
    {
        // Example: entries (status 1, type 1), (status 2, type 1) and (status 1, type 4) give 1
        // accepted gem, 1 accepted equipment and 0 accepted coins.
        List<PresentAcceptedItemModel> findList = items.FindAll(delegate(PresentAcceptedItemModel e) { return e.status == 1 && e.type == (int)type; });
        return findList.Count;
    }

    public int GetOverflownGemsCount()
    {
        return GetOverflownCount(RewardModel.TYPE.GEM);
    }
    public int GetOverflownEquipmentsCount()
    {
        return GetOverflownCount(RewardModel.TYPE.EQUIP);
    }

    private int GetOverflownCount(RewardModel.TYPE type)
    {
        // Only gems and equipment have public overflow helpers, and both are routed here.
        List<PresentAcceptedItemModel> findList = items.FindAll(delegate(PresentAcceptedItemModel e) { return e.status == 2 && e.type == (int)type; });
        return findList.Count;
    }
}

[Serializable]
public class PresentAcceptedItemModel
{
    public string id;
    public int status;
    public int type;
}
