/*
 * Adapts the equipment sorter to the evolution list. The CAN_EVOLVE filter is answered by an
 * injected CanEvolve predicate, while other filters and all sorting use the base equipment rules.
 * List items are mapped back to the base equipment they display. The empty hooks and pass-through
 * overrides leave the base behaviour as it is.
 */
using System;
using UnityEngine;

public class ShinkaEquipmentScrollViewSorter : EquipmentScrollViewSorter
{
    /// <summary>
    /// Must be assigned before filtering by CAN_EVOLVE, because FilterPredicate calls it without
    /// checking for null.
    /// </summary>
    public Predicate<EquipmentModel> CanEvolve;

    protected override void InitImpl()
    {
    }
    protected override void SetupViewsImpl()
    {
    }
    protected override void OnSorted()
    {
    }

    protected override Message.Common_msg GetFilterTypeText(EQUIPMENT_FILTER_TYPE filterType)
    {
        return base.GetFilterTypeText(filterType);
    }
    protected override Message.Common_msg GetSortTypeText(EQUIPMENT_SORT_TYPE sortType)
    {
        return base.GetSortTypeText(sortType);
    }

    protected override bool FilterPredicate(EquipmentModel equipment)
    {
        if (currentFilterType == EQUIPMENT_FILTER_TYPE.CAN_EVOLVE)
        {
            return CanEvolve(equipment);
        }
        else
        {
            return EquipmentFilterPredicate(equipment);
        }
    }
    protected override int SortComparison(EquipmentModel equipmentA, EquipmentModel equipmentB)
    {
        return EquipmentsSortComparison(equipmentA, equipmentB);
    }
    protected override EquipmentModel GameObjectConverter(GameObject obj)
    {
        // Every list item is expected to carry a ListItemShinkaEquipment component.
        return obj.GetComponent<ListItemShinkaEquipment>().GetBaseEquipmentInfo();
    }
    protected override bool IsAvailableCombinationImpl()
    {
        return base.IsAvailableCombinationImpl();
    }
}
