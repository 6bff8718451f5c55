/*
 * Specializes the base scroll-view list item creator for EquipmentModel items.
 */
using UnityEngine;

public class EquipmentScrollViewListItemCreator : ScrollViewListItemCreatorBase<EquipmentModel>
{
}
