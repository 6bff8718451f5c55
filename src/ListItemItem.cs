/*
 * Item cell that wraps a pooled ListItemEquipment and adds a count label, a synergy icon and touch
 * handling that tells taps, long presses and vertical flicks apart. A touch starts a coroutine
 * that, after half a second, keeps firing OnItemSelected at shrinking intervals until the press
 * ends or the finger moves. A release without movement selects once through OnPressed. A large
 * vertical move within the cell's width marks a flick, which selects on release. LateUpdate clears
 * the flick and long-press flags whenever no touch is active.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections;

public class ListItemItem : MonoBehaviour
{
	[SerializeField]
    private PrefabLocator listItemEquipmentLocator;
	[SerializeField]
    private TextMesh textItemCount;
	[SerializeField]
    private exSprite synergyIcon;

    [SerializeField]
    EX2D_Button button;

    /// <summary>
    /// Cell width in screen pixels, used by IsInMyWidth to test whether a touch lies over this
    /// cell.
    /// </summary>
    const float ITEM_WIDTH = 85f;
    const float ITEM_HEIGHT = 135f;

    /// <summary>
    /// Set by OnTouched and cleared by OnPressed and OnTouchRelease. While it is false, LateUpdate
    /// resets the other two flags every frame.
    /// </summary>
    bool beingTouched;
    bool longPressing;
    bool flicked;
    /// <summary>
    /// Kept so that a new touch can stop the previous repeat loop before starting another.
    /// </summary>
    Coroutine longPressCoroutine;

    Action<ListItemItem> m_OnItemSelected;

    public Action<ListItemItem> OnItemSelected
    {
        set
        {
            m_OnItemSelected = value;
        }
    }

    void Awake()
    {
        Reset();
    }

    void LateUpdate()
    {
        if (!beingTouched)
        {
            flicked = false;
            longPressing = false;
        }
    }

    public void Reset()
    {
        var item = listItemEquipmentLocator.GetInstance<ListItemEquipment>();
        item.Reset();
        item.SetNoText();
        item.SetCountText(string.Empty);
        // The inner item's collider is switched off, so touches are left to this cell's own
        // button.
        item.collider.enabled = false;
    }

    public void SetGUIControllerToDelegate(EX2D_GUIController controller)
    {
        button.CallBackClass = controller.gameObject;
    }

    public ItemModel GetItemInfo()
    {
        var item = listItemEquipmentLocator.GetInstance<ListItemEquipment>();
        return item.item;
    }

    public void SetItemInfo(ItemModel itemModel)
    {
        var item = listItemEquipmentLocator.GetInstance<ListItemEquipment>();
        item.SetItemData(itemModel, true);
        button.SetOnPressedDelegate((EX2D_Button btn)	=> OnPressed());
		button.SetOnTouchedDelegate((EX2D_Button btn)	=> OnTouched());
		SetCount(itemModel.count);
    }

    public void SetCount(int count)
    {
        textItemCount.text = "x" + count.ToString();
        textItemCount.gameObject.SetActive(true);
    }

	public void SetSynergy(bool active)
	{
		synergyIcon.gameObject.SetActive(active);
	}

    public void SetEnable(bool enable)
    {
        button.enabled = enable;
        var item = listItemEquipmentLocator.GetInstance<ListItemEquipment>();
        item.SetGrayScale(!enable);
    }

    public void SetMask(bool isMask)
    {
        var item = listItemEquipmentLocator.GetInstance<ListItemEquipment>();
        item.SetMask(isMask);
    }

    public void SetSelected(bool selected)
    {
        SetEnable(true);
    }

	/// <summary>
	/// Compares by material type and rarity only, so two different items of the same kind count as
	/// equal. Null on either side gives false.
	/// </summary>
	public bool Equals(ItemModel itemModel)
	{
        var item = listItemEquipmentLocator.GetInstance<ListItemEquipment>();
        var targetItemModel = item.item;
		if (itemModel == null || targetItemModel == null)
		{
			return false;
		}
		return 
			itemModel.GetMaterialType() == targetItemModel.GetMaterialType() &&
			itemModel.GetRarity() == targetItemModel.GetRarity();
	}

    public bool IsBeingLongPressed()
    {
        return longPressing;
    }

    public void OnTouchMoved(Vector3 inputPosition, Vector3 deltaPosition)
    {
        if (!beingTouched)
        {
            return;
        }

        if (flicked)
        {
            return;
        }

        // Any movement during a touch ends the long press. The repeat loop sees the false flag
        // after its current wait and stops.
        longPressing = false;

        // The threshold scales with screen height. On a 1920-pixel-high screen it is 1920 / 50 =
        // 38.4 pixels of vertical movement in one step.
        if (Mathf.Abs(deltaPosition.y) > Screen.height / 50f && IsInMyWidth(inputPosition))
        {
            flicked = true;
        }
    }

    public void OnTouchRelease(Vector3 inputPosition)
    {
        beingTouched = false;

        if (flicked)
        {
            // A flick over a disabled button is dropped. A release without a flick does nothing
            // here, because the button's pressed callback handles that case.
            if (!button.enabled)
            {
                return;
            }
            if (m_OnItemSelected != null)
            {
                m_OnItemSelected(this);
            }
            return;
        }
    }

    void OnTouched()
    {
        flicked = false;
        beingTouched = true;

        // Inactive or disabled cells get no long-press repeat, but beingTouched is still set for
        // them.
        if (gameObject.activeSelf && button.enabled)
        {
            if (longPressCoroutine != null)
            {
                StopCoroutine(longPressCoroutine);
            }
            longPressCoroutine = StartCoroutine(LongPressedCoroutine());
            longPressing = true;
        }
    }

    void OnPressed()
    {
        beingTouched = false;
        longPressing = false;
        // Flicks are selected in OnTouchRelease instead, so a press that ended a flick is ignored
        // here.
        if (flicked)
        {
            return;
        }
        if (m_OnItemSelected != null)
        {
            m_OnItemSelected(this);
        }
    }

    /// <summary>
    /// Waits 0.5 s, then selects and shortens the gap by 10% each time: 0.45, 0.405, 0.3645 s and
    /// so on. The gap is floored at 0.05 s, which it reaches after about 22 repeats.
    /// </summary>
    IEnumerator LongPressedCoroutine()
    {
        float selectTimeDelta = 0.5f;
        float selectTimeMin = 0.05f;
        var coefficient = 0.9f;

        yield return new WaitForSeconds(selectTimeDelta);

        while (longPressing)
        {
            if (m_OnItemSelected != null)
            {
                m_OnItemSelected(this);
            }

            selectTimeDelta = Mathf.Max(selectTimeDelta * coefficient, selectTimeMin);
            yield return new WaitForSeconds(selectTimeDelta);
        }
    }

    /// <summary>
    /// Converts the cell's world x to screen pixels by adding half the screen width. For example,
    /// on a 1080-wide screen a cell at x = -100 spans 397.5 to 482.5.
    /// </summary>
    bool IsInMyWidth(Vector3 inputPosition)
    {
        float left, right;
        Vector3 pos = transform.position;
        left = pos.x + Screen.width / 2f - ITEM_WIDTH / 2;
        right = transform.position.x + Screen.width / 2f + ITEM_WIDTH / 2;
        return (left <= inputPosition.x && inputPosition.x <= right);
    }
}
