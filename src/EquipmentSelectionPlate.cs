/*
 * Fills a selection plate for one equipment: an embedded list item wired to a selection callback,
 * a type icon, a scrolling name, cost and level labels, and an element plate. The child components
 * are fetched from PrefabLocators on each property access, and only the name scroller is cached.
 * Init puts the list item into an empty state. SetEquipmentInfo fills every part from a model and
 * hides the name, cost and level for plain models.
 */
using Message;
using UnityEngine;
using System;

public class EquipmentSelectionPlate : MonoBehaviour
{
    [SerializeField]
    private PrefabLocator _iconEquipmentTypeLocator;

    private IconEquipmentType iconEquipmentType
    {
        get
        {
            return _iconEquipmentTypeLocator.GetInstance<IconEquipmentType>();
        }
    }

    [SerializeField]
    private PrefabLocator _listItemEquipmentLocator;

    private ListItemEquipment listItemEquipment
    {
        get
        {
            return _listItemEquipmentLocator.GetInstance<ListItemEquipment>();
        }
    }

	[SerializeField]
	private PrefabLocator _costIconTextLocator;

	private EquipmentStatusIconText costIconText
	{
		get
		{
			return _costIconTextLocator.GetInstance<EquipmentStatusIconText>();
		}
	}

	[SerializeField]
	private PrefabLocator _levelIconTextLocator;

	private EquipmentStatusIconText levelIconText
	{
		get
		{
			return _levelIconTextLocator.GetInstance<EquipmentStatusIconText>();
		}
	}

    [SerializeField]
    private TextMesh textEquipmentName;

    public TextMesh TextEquipmentName
    {
        get
        {
            return textEquipmentName;
        }
    }

    /// <summary>
    /// Fetched from textEquipmentName on first access and reused after that.
    /// </summary>
    private TextMeshScroller _textEquipmentNameScroller;
    private TextMeshScroller textEquipmentNameScroller
    {
        get
        {
            if (_textEquipmentNameScroller == null)
            {
                _textEquipmentNameScroller = textEquipmentName.GetComponent<TextMeshScroller>();
            }
            return _textEquipmentNameScroller;
        }
    }

	[SerializeField]
	private PrefabLocator _elementPlateLocator;
	private EquipmentElementPlate elementPlate
	{
		get
		{
			return _elementPlateLocator.GetInstance<EquipmentElementPlate>();
		}
	}

    public void Init()
    {
        listItemEquipment.SetNoText();
		listItemEquipment.SetCountText(string.Empty);
		listItemEquipment.SetSynergy(false);
		listItemEquipment.SetEmptyEquipment();

        textEquipmentNameScroller.Init();
    }

    public void SetEquipmentInfo(EquipmentModel equipmentModel, Action<EquipmentModel> onSelected)
    {
		// Reactivated first because an earlier plain model may have hidden them.
		textEquipmentName.gameObject.SetActive(true);
		costIconText.gameObject.SetActive(true);
		levelIconText.gameObject.SetActive(true);

        listItemEquipment.RemoveAllDelegate();

        listItemEquipment.SetEquipmentData(equipmentModel, true);
        listItemEquipment.SetOnPressedDelegate(onSelected);

        iconEquipmentType.SetEquipmentIconIndex(equipmentModel.GetEquipmentType());

		textEquipmentName.text = equipmentModel.name;
        textEquipmentNameScroller.CheckAndStartScroll();

		costIconText.SetIconIndex(StatusIconIndex.COST);
		costIconText.SetText(equipmentModel.cost.ToString(), false);

		levelIconText.SetIconIndex(StatusIconIndex.LEVEL);
		// Shown as level and max level joined by a slash, e.g. "3/10".
		levelIconText.SetText(equipmentModel.level.ToString() + "/" + equipmentModel.maxLevel.ToString(), false);

		// Plain models still get their list item and type icon; only the texts filled above are
		// hidden.
		if (equipmentModel.IsPlain())
		{
			textEquipmentName.gameObject.SetActive(false);
			costIconText.gameObject.SetActive(false);
			levelIconText.gameObject.SetActive(false);
		}

		// The element plate is shown only when slotList is non-null and non-empty.
		if (null != equipmentModel.slotList && equipmentModel.slotList.Count > 0)
		{
			elementPlate.gameObject.SetActive(true);
			elementPlate.SetElements(equipmentModel.slotList, equipmentModel.usedList);
		}
		else {
			elementPlate.gameObject.SetActive(false);
		}
    }
}
