/*
 * Shows an element reward through a ListItemEquipment instance from a PrefabLocator, plus an
 * optional count. Presses on its own button are reported through OnItemSelected.
 */
using System;
using UnityEngine;

public class ListItemElement : MonoBehaviour
{
	private const float ITEM_WIDTH = 85f;

	private const float ITEM_HEIGHT = 135f;

	private Action<ListItemElement> m_OnItemSelected;

	[SerializeField]
	private PrefabLocator listItemEquipmentLocator;

	private ListItemEquipment m_CacheListItem;

	[SerializeField]
	private TextMesh textItemCount;

	[SerializeField]
	private EX2D_Button button;

	/// <summary>
	/// Created from the locator on first read and reused after that.
	/// </summary>
	private ListItemEquipment CacheListItem
	{
		get
		{
			if (this.m_CacheListItem == null)
			{
				this.m_CacheListItem = this.listItemEquipmentLocator.GetInstance<ListItemEquipment>();
			}
			return this.m_CacheListItem;
		}
	}

	public Action<ListItemElement> OnItemSelected
	{
		set
		{
			this.m_OnItemSelected = value;
		}
	}

	public EX2D_Button Button
	{
		get
		{
			return this.button;
		}
	}

	private void Start()
	{
		this.Reset();
	}

	/// <summary>
	/// Clears the inner item, blanks its labels and turns off its collider, so input goes to this
	/// row's own button. Start calls it once.
	/// </summary>
	public void Reset()
	{
		if (this.CacheListItem != null)
		{
			this.CacheListItem.Reset();
			this.CacheListItem.SetNoText();
			this.CacheListItem.SetCountText(string.Empty);
			this.CacheListItem.collider.enabled = false;
		}
	}

	public void SetGUIControllerToDelegate(EX2D_GUIController controller)
	{
		this.button.CallBackClass = controller.gameObject;
	}

	public ElementModel GetElementInfo()
	{
		if (this.CacheListItem == null)
		{
			return null;
		}
		return this.CacheListItem.element;
	}

	/// <summary>
	/// Replaces the button's pressed handler with OnPressed and removes any touched handler. The
	/// default count of -1 hides the count label.
	/// </summary>
	public void SetElementInfo(ElementModel elemModel, int count = -1)
	{
		ListItemEquipment instance = this.listItemEquipmentLocator.GetInstance<ListItemEquipment>();
		this.CacheListItem.SetElementData(elemModel, true);
		this.button.SetOnPressedDelegate(delegate(EX2D_Button btn)
		{
			this.OnPressed();
		});
		this.button.SetOnTouchedDelegate(null);
		this.SetCount(count);
	}

	/// <summary>
	/// Zero shows "x0". Only negative values hide the label.
	/// </summary>
	public void SetCount(int count)
	{
		if (count >= 0)
		{
			this.textItemCount.text = "x" + count;
			this.textItemCount.gameObject.SetActive(true);
		}
		else
		{
			this.textItemCount.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Switches the button flag and its collider together, so a disabled button also stops
	/// receiving hits.
	/// </summary>
	public void ButtonEnable(bool isEnabled)
	{
		this.Button.ButtonEnable = isEnabled;
		this.Button.collider.enabled = isEnabled;
	}

	/// <summary>
	/// Does nothing until a listener has been set.
	/// </summary>
	private void OnPressed()
	{
		if (this.m_OnItemSelected != null)
		{
			this.m_OnItemSelected(this);
		}
	}
}
