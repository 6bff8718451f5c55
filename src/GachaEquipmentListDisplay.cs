/*
 * Arranges equipment list items on a stepped display stand under a centre transform. Callers first
 * set the stand steps, the equipment models and a press callback, then call GenarateListItems.
 * That method creates or reuses one item per model, then places, scales and fills it. Each newly
 * created item's GachaShowCaseDisplayObject joins displayObjects, and UpdateListItems removes
 * these before destroying every item and rebuilding.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class GachaEquipmentListDisplay : GachaDisplayObjectHandlerBase
{
	[SerializeField]
	public List<GachaDisplayStandStepDefinition> standStepDefaultDefinitions;

	[SerializeField]
	private Transform displayStandCenterPosition;

	[SerializeField]
	private ListItemGachaEquipment listItemPrefab;

	private List<ListItemGachaEquipment> m_listItems = new List<ListItemGachaEquipment>();

	[SerializeField]
	private float listItemAppearTweenInterval = 0.1f;

	[SerializeField]
	private float listItemAppearTweenDelay = 0.25f;

	private List<EquipmentModel> m_DisplayedEquipmentModels;

	private Action<EquipmentModel> m_OnPressedDelegate;

	public void SetStandStepDefinitions(List<GachaDisplayStandStepDefinition> definitions)
	{
		standStepDefaultDefinitions = definitions;
	}

	public void SetEquipmentsData(List<EquipmentModel> equipments, Action<EquipmentModel> onPressedDelegate)
	{
		m_DisplayedEquipmentModels = equipments;
		m_OnPressedDelegate = onPressedDelegate;
	}

	public void GenarateListItems()
	{
		// With no data set yet, nothing is created or changed.
		if (m_DisplayedEquipmentModels == null)
		{
			return;
		}
		for (int i = 0; i < m_DisplayedEquipmentModels.Count; i++)
		{
			EquipmentModel equipmentModel = m_DisplayedEquipmentModels[i];
			ListItemGachaEquipment listItemGachaEquipment;
			// Items match models by index: a new instance is made only when the pool is shorter
			// than the list, otherwise the existing item is refilled.
			if (m_listItems.Count <= i)
			{
				listItemGachaEquipment = (UnityEngine.Object.Instantiate(listItemPrefab) as ListItemGachaEquipment);
				m_listItems.Add(listItemGachaEquipment);
				GachaShowCaseDisplayObject displayObject = listItemGachaEquipment.GetComponent<GachaShowCaseDisplayObject>();
				displayObjects.Add(displayObject);
			}
			else
			{
				listItemGachaEquipment = m_listItems[i];
			}
			SetListItemTransform(listItemGachaEquipment, i);
			listItemGachaEquipment.SetEquipmentData(equipmentModel, false, m_OnPressedDelegate);
			listItemGachaEquipment.gameObject.SetLayer(base.gameObject.layer);
		}
	}

	public void UpdateListItems()
	{
		foreach (ListItemGachaEquipment m_listItem in m_listItems)
		{
			// Removing the display objects first keeps displayObjects from holding items about to
			// be destroyed.
			displayObjects.Remove(m_listItem.GetComponent<GachaShowCaseDisplayObject>());
			UnityEngine.Object.Destroy(m_listItem.gameObject);
		}
		m_listItems.Clear();
		GenarateListItems();
	}

	public void Hide()
	{
		base.gameObject.SetActive(value: false);
	}

	public void Show()
	{
		base.gameObject.SetActive(value: true);
	}

	private void ClearListItems()
	{
		for (int i = 0; i < m_listItems.Count; i++)
		{
			ListItemGachaEquipment listItemGachaEquipment = m_listItems[i];
			UnityEngine.Object.Destroy(listItemGachaEquipment.gameObject);
		}
		m_listItems.Clear();
	}

	private void SetListItemTransform(ListItemGachaEquipment listItem, int index)
	{
		Vector3 localPosition;
		Vector3 localScale;
		CalculateListItemTransform(index, out localPosition, out localScale);
		// Parenting first makes the following local position and scale relative to the stand
		// centre.
		listItem.transform.parent = displayStandCenterPosition;
		listItem.transform.localPosition = localPosition;
		listItem.transform.localScale = localScale;
	}

	/// <summary>
	/// The stand steps take their rowCount items each, in order; an item sits on its step's
	/// offsetY, centred in the row at intervalX apart, at the step's scale. Items past the last
	/// step share the last step's places.
	/// </summary>
	private void CalculateListItemTransform(int index, out Vector3 localPosition, out Vector3 localScale)
	{
		localPosition = Vector3.zero;
		localScale = Vector3.one;
		if (standStepDefaultDefinitions == null || standStepDefaultDefinitions.Count == 0)
		{
			return;
		}
		// Example: with rowCounts 3 and 4, index 5 passes the first step (first becomes 3) and
		// stops on the second, giving column 2.
		int first = 0;
		GachaDisplayStandStepDefinition step = standStepDefaultDefinitions[0];
		foreach (GachaDisplayStandStepDefinition definition in standStepDefaultDefinitions)
		{
			step = definition;
			if (index < first + definition.rowCount)
			{
				break;
			}
			first += definition.rowCount;
		}
		// Past the last step the loop ends on that step with first at the total count, so the
		// clamp puts every extra item on its last column.
		int column = Mathf.Min(index - first, step.rowCount - 1);
		// For rowCount 3 and intervalX 2, columns 0 to 2 get x of -2, 0 and 2.
		localPosition = new Vector3((column - (step.rowCount - 1) / 2f) * step.intervalX, step.offsetY, 0f);
		localScale = Vector3.one * step.itemScale;
	}
}
