/*
 * Filters and sorts equipment list items for a scroll view, using the base sorter's current filter
 * and sort types plus a separately set gender filter. An item passes only if both the equipment
 * filter and the gender filter accept it. The comparison puts empty entries first, then orders by
 * the chosen key, with rarity, level, equipment id and id as tie-breakers. After sorting, included
 * and excluded items are told the sort type so they can switch their text. Lookup tables map types
 * to message keys, and IsAvailableCombinationImpl limits stat sorts to matching filters.
 */
using System;
using System.Collections.Generic;
using Message;
using UnityEngine;

public class EquipmentScrollViewSorter : ScrollViewSorterBase<EQUIPMENT_FILTER_TYPE, EQUIPMENT_SORT_TYPE, EquipmentModel>
{
	private GENDER_FILTER_TYPE currentGenderFilterType;

	/// <summary>
	/// Assigned from outside; it is called only for the EQUIPED filter, so it must be set before
	/// that filter is used.
	/// </summary>
	public Predicate<EquipmentModel> IsEquiped;

	/// <summary>
	/// GetSortTypeText returns BLANK for any sort type missing here, such as PRICE.
	/// </summary>
	protected Dictionary<EQUIPMENT_SORT_TYPE, Common_msg> m_SortTypeKeyStrings = new Dictionary<EQUIPMENT_SORT_TYPE, Common_msg>
	{
		{ EQUIPMENT_SORT_TYPE.ATK, Common_msg.SORT_KEY_ATTACK },
		{ EQUIPMENT_SORT_TYPE.DEF, Common_msg.SORT_KEY_DEFENCE },
		{ EQUIPMENT_SORT_TYPE.HP, Common_msg.SORT_KEY_HP },
		{ EQUIPMENT_SORT_TYPE.LEVEL, Common_msg.SORT_KEY_LEVEL },
		{ EQUIPMENT_SORT_TYPE.RARITY, Common_msg.SORT_KEY_RAIR },
		{ EQUIPMENT_SORT_TYPE.GENDER, Common_msg.SORT_KEY_GENDER },
	};

	protected Dictionary<EQUIPMENT_FILTER_TYPE, Common_msg> m_FilterTypeKeyStrings = new Dictionary<EQUIPMENT_FILTER_TYPE, Common_msg>
	{
		{ EQUIPMENT_FILTER_TYPE.ALL, Common_msg.COND_KEY_ALL },
		{ EQUIPMENT_FILTER_TYPE.WEAPON, Common_msg.COND_KEY_WEAPON },
		{ EQUIPMENT_FILTER_TYPE.BODY, Common_msg.COND_KEY_BODY },
		{ EQUIPMENT_FILTER_TYPE.HEAD, Common_msg.COND_KEY_HEAD },
		{ EQUIPMENT_FILTER_TYPE.ACCESSORY, Common_msg.COND_KEY_ACCESSARY },
		{ EQUIPMENT_FILTER_TYPE.CAN_EVOLVE, Common_msg.COND_KEY_CAN_EVOLVE },
		{ EQUIPMENT_FILTER_TYPE.FAVORITE, Common_msg.FAVORITE },
		{ EQUIPMENT_FILTER_TYPE.EQUIPED, Common_msg.EQUIPMENT_EQUIPED_CURRENTLY },
	};

	/// <summary>
	/// Only stored; it takes effect the next time the base sorter evaluates FilterPredicate.
	/// </summary>
	public void SetGenderFilterType(GENDER_FILTER_TYPE genderFilterType)
	{
		currentGenderFilterType = genderFilterType;
	}

	protected override void InitImpl()
	{
	}

	protected override void SetupViewsImpl()
	{
	}

	/// <summary>
	/// Every item in both lists needs a ListItemEquipment component, since its result is used
	/// without a check.
	/// </summary>
	protected override void OnSorted()
	{
		foreach (var item in scrollView.Helper.Items)
		{
			ListItemEquipment listItem = item.GetComponent<ListItemEquipment>();
			listItem.SwitchText(currentSortType);
		}

		foreach (var item in scrollView.Helper.ExcludedItems)
		{
			ListItemEquipment listItem = item.GetComponent<ListItemEquipment>();
			listItem.SwitchText(currentSortType);
		}
	}

	protected override Common_msg GetFilterTypeText(EQUIPMENT_FILTER_TYPE filterType)
	{
		if (!m_FilterTypeKeyStrings.ContainsKey(filterType))
		{
			return Common_msg.BLANK;
		}
		return m_FilterTypeKeyStrings[filterType];
	}

	protected override Common_msg GetSortTypeText(EQUIPMENT_SORT_TYPE sortType)
	{
		if (!m_SortTypeKeyStrings.ContainsKey(sortType))
		{
			return Common_msg.BLANK;
		}
		return m_SortTypeKeyStrings[sortType];
	}

	protected override bool FilterPredicate(EquipmentModel equipment)
	{
		return EquipmentFilterPredicate(equipment) && GenderFilterPredicate(equipment);
	}

	/// <summary>
	/// Type filters compare GetEquipmentType(), FAVORITE accepts only favoriteStatus 1, and EQUIPED
	/// defers to IsEquiped.
	/// </summary>
	protected bool EquipmentFilterPredicate(EquipmentModel equipment)
	{
		bool result = false;

		switch (currentFilterType)
		{
			case EQUIPMENT_FILTER_TYPE.ALL:
				result = true;
				break;
			case EQUIPMENT_FILTER_TYPE.WEAPON:
				result = equipment.GetEquipmentType() == EQUIPMENT_TYPE.WEAPON;
				break;
			case EQUIPMENT_FILTER_TYPE.HEAD:
				result = equipment.GetEquipmentType() == EQUIPMENT_TYPE.HEAD;
				break;
			case EQUIPMENT_FILTER_TYPE.BODY:
				result = equipment.GetEquipmentType() == EQUIPMENT_TYPE.BODY;
				break;
			case EQUIPMENT_FILTER_TYPE.ACCESSORY:
				result = equipment.GetEquipmentType() == EQUIPMENT_TYPE.ACCESSORY;
				break;
			case EQUIPMENT_FILTER_TYPE.FAVORITE:
				result = (equipment.favoriteStatus == 1);
				break;
			case EQUIPMENT_FILTER_TYPE.EQUIPED:
				result = IsEquiped(equipment);
				break;
		}

		return result;
	}

	/// <summary>
	/// MALE and FEMALE compare the enum's integer value with equipment.gender, so those enum values
	/// have to match the gender codes stored in the model.
	/// </summary>
	protected bool GenderFilterPredicate(EquipmentModel equipment)
	{
		bool result = false;

		switch (currentGenderFilterType)
		{
			case GENDER_FILTER_TYPE.ALL:
				result = true;
				break;
			case GENDER_FILTER_TYPE.MALE:
			case GENDER_FILTER_TYPE.FEMALE:
				result = (equipment.gender == (int)currentGenderFilterType);
				break;
		}

		return result;
	}

	protected override int SortComparison(EquipmentModel equipmentA, EquipmentModel equipmentB)
	{
		return EquipmentsSortComparison(equipmentA, equipmentB);
	}

	/// <summary>
	/// A negative result puts A first. A null or an equipmentId of -1 counts as empty and sorts
	/// before every real entry, and two empties compare equal. Stat keys are negated differences,
	/// so higher values come first. Example: atk 50 against atk 30 gives primary -20, placing A
	/// first.
	/// </summary>
	protected int EquipmentsSortComparison(EquipmentModel equipmentA, EquipmentModel equipmentB)
	{
		if (equipmentA == null && equipmentB == null)
		{
			return 0;
		}
		if ((equipmentA == null || equipmentA.equipmentId == -1) && (equipmentB == null || equipmentB.equipmentId == -1))
		{
			return 0;
		}
		// Empty entries are placed at the top of the list
		if (equipmentA == null || equipmentA.equipmentId == -1)
		{
			return -1;
		}
		if (equipmentB == null || equipmentB.equipmentId == -1)
		{
			return 1;
		}


		int level = -(equipmentA.level - equipmentB.level);
		int rarity = -(equipmentA.rarity - equipmentB.rarity);
		int equipmentId = equipmentA.equipmentId - equipmentB.equipmentId;
		int id = equipmentA.id - equipmentB.id;
		// Default chain for ATK, DEF, HP, PRICE and GENDER: the primary key, then higher rarity,
		// higher level, lower equipmentId and lower id.
		int primary = 0;
		int secondary = rarity;
		int ternary = level;
		int quaternary = equipmentId;
		int quinary = id;

		switch (currentSortType)
		{
			case EQUIPMENT_SORT_TYPE.ATK:
				primary = -(equipmentA.atk - equipmentB.atk);
				break;
			case EQUIPMENT_SORT_TYPE.DEF:
				primary = -(equipmentA.def - equipmentB.def);
				break;
			case EQUIPMENT_SORT_TYPE.HP:
				primary = -(equipmentA.hp - equipmentB.hp);
				break;
			// LEVEL orders by level, then rarity; ternary is zeroed so level is not compared
			// twice. RARITY swaps the two keys in the same way.
			case EQUIPMENT_SORT_TYPE.LEVEL:
				primary = level;
				secondary = rarity;
				ternary = 0;
				break;
			case EQUIPMENT_SORT_TYPE.PRICE:
				primary = -(equipmentA.price - equipmentB.price);
				break;
			case EQUIPMENT_SORT_TYPE.RARITY:
				primary = rarity;
				secondary = level;
				ternary = 0;
				break;
			case EQUIPMENT_SORT_TYPE.GENDER:
				// Higher gender values come first.
				primary = -(equipmentA.gender - equipmentB.gender);
				break;
			// Any other sort type orders only by ascending id.
			default:
				return id;
		}

		if (primary != 0)
		{
			return primary;
		}

		if (secondary != 0)
		{
			return secondary;
		}

		if (ternary != 0)
		{
			return ternary;
		}

		if (quaternary != 0)
		{
			return quaternary;
		}
		return quinary;
	}

	protected override EquipmentModel GameObjectConverter(GameObject obj)
	{
		return obj.GetComponent<ListItemEquipment>().equipment;
	}

	/// <summary>
	/// ATK is allowed only with the WEAPON filter, DEF only with BODY, HP only with HEAD or
	/// ACCESSORY, and GENDER with any filter except WEAPON. Every other sort type is always
	/// allowed. Example: HP sort with the WEAPON filter returns false.
	/// </summary>
	protected override bool IsAvailableCombinationImpl()
	{
		switch (currentSortType) {
			case EQUIPMENT_SORT_TYPE.ATK:
				if (currentFilterType == EQUIPMENT_FILTER_TYPE.WEAPON) {
					return true;
				} else {
					return false;
				}
			case EQUIPMENT_SORT_TYPE.DEF:
				if (currentFilterType == EQUIPMENT_FILTER_TYPE.BODY)
				{
					return true;
				}
				else
				{
					return false;
				}
			case EQUIPMENT_SORT_TYPE.HP:
				if (currentFilterType == EQUIPMENT_FILTER_TYPE.HEAD
					|| currentFilterType == EQUIPMENT_FILTER_TYPE.ACCESSORY)
				{
					return true;
				}
				else
				{
					return false;
				}
			case EQUIPMENT_SORT_TYPE.GENDER:
				if (currentFilterType != EQUIPMENT_FILTER_TYPE.WEAPON)
				{
					return true;
				}
				else
				{
					return false;
				}
			default:
				return true;
		}
	}
}
