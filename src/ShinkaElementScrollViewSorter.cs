/*
 * Element sorter for the evolution screen. The CAN_EVOLVE and NOT_HAVE filters defer to predicates
 * the owner assigns, and any other filter passes every element. Sorting uses the inherited element
 * ordering, and every filter and sort pair is allowed.
 */
using UnityEngine;
using System;

public class ShinkaElementScrollViewSorter : ElementScrollViewSorter
{
	/// <summary>
	/// Must be assigned before the matching filter is applied, since FilterPredicate calls it
	/// without a null check.
	/// </summary>
	public Predicate<ElementModel> CanEvolve;

	public Predicate<ElementModel> NotHave;

	protected override void InitImpl()
	{
	}

	protected override void SetupViewsImpl()
	{
	}

	protected override void OnSorted()
	{
	}

	/// <summary>
	/// Types with no entry in the key table show the BLANK label.
	/// </summary>
	protected override Message.Common_msg GetFilterTypeText(ELEMENT_FILTER_TYPE filterType)
	{
		if (!m_FilterTypeKeyStrings.ContainsKey(filterType))
		{
			return Message.Common_msg.BLANK;
		}
		return m_FilterTypeKeyStrings[filterType];
	}

	protected override Message.Common_msg GetSortTypeText(ELEMENT_SORT_TYPE sortType)
	{
		if (!m_SortTypeKeyStrings.ContainsKey(sortType))
		{
			return Message.Common_msg.BLANK;
		}
		return m_SortTypeKeyStrings[sortType];
	}
	
	protected override bool FilterPredicate(ElementModel element)
	{
		if (currentFilterType == ELEMENT_FILTER_TYPE.CAN_EVOLVE)
		{
			return CanEvolve(element);
		}

		if (currentFilterType == ELEMENT_FILTER_TYPE.NOT_HAVE)
		{
			return NotHave(element);
		}

		return true;
	}
	
	protected override int SortComparison(ElementModel elementA, ElementModel elementB)
	{
		return base.SortComparison(elementA, elementB);
	}

	protected override bool IsAvailableCombinationImpl()
	{
		return true;
	}

	protected override ElementModel GameObjectConverter(GameObject obj)
	{
		// Each scroll view item must carry a ListItemShinkaElement, which supplies its element.
		return obj.GetComponent<ListItemShinkaElement>().GetElementInfo();
	}
}
