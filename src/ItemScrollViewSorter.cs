/*
 * Supplies the item list's hooks for a generic scroll-view sorter. Every item passes the filter,
 * and list objects become ItemModel values through their ListItemItem component. Items are ordered
 * by descending rarity when that sort type is current, otherwise by ascending id.
 */
using UnityEngine;

/// <summary>
/// アイテム一覧の表示順制御
/// </summary>
public class ItemScrollViewSorter : ScrollViewSorterBase<ITEM_FILTER_TYPE, ITEM_SORT_TYPE, ItemModel>
{
	protected override void InitImpl()
	{
	}

	protected override void SetupViewsImpl()
	{
	}

	protected override void OnSorted()
	{
	}

	protected override Message.Common_msg GetFilterTypeText(ITEM_FILTER_TYPE filterType)
	{
		return Message.Common_msg.BLANK;
	}

	protected override Message.Common_msg GetSortTypeText(ITEM_SORT_TYPE sortType)
	{
		return Message.Common_msg.BLANK;
	}

	protected override bool FilterPredicate(ItemModel obj)
	{
		return true;
	}

	/// <summary>
	/// Null items sort before non-null ones. For rarity 5 against 3 the result is -(5-3) = -2, so
	/// the rarer item comes first.
	/// </summary>
	protected override int SortComparison(ItemModel itemA, ItemModel itemB)
	{
		if (itemA == null && itemB == null)
		{
			return 0;
		}
		else if (itemA == null)
		{
			return -1;
		}
		else if (itemB == null)
		{
			return 1;
		}

		switch (currentSortType)
		{

			case ITEM_SORT_TYPE.RARITY:
				return -(itemA.rarity - itemB.rarity);
			default:
				return itemA.id - itemB.id;
		}
	}

	/// <summary>
	/// Objects without a ListItemItem convert to null, which SortComparison places first.
	/// </summary>
	protected override ItemModel GameObjectConverter(GameObject obj)
	{
		var itemItem = obj.GetComponent<ListItemItem>();
		if (itemItem == null)
		{
			return null;
		}

		return itemItem.GetItemInfo();
	}

	protected override bool IsAvailableCombinationImpl()
	{
		return true;
	}
}
