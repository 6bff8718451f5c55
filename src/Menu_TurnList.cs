/*
 * Displays the battle turn order as a vertical list of items, one per group or counter, and
 * animates it with iTween. Refresh or Reflesh rebuilds the items; UpdateTurnList slides the first
 * item out, renumbers, tweens the others into their new slots and slides the first back in. Open
 * and Close combine the base menu state with a separate turnListState for the slide of the whole
 * list. LateUpdate also pulses the turn-limit background each frame, faster and redder as the
 * number in limitTurnText falls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Menu_TurnList : EX2D_GUIController
{
	static Logger _logger = Logging.GetLogger("root.menu-turn-list");

	private const float SORTING_DURATION = 1.0f;

	/// <summary>
	/// Set through IsSorting; the list counts as sorting for SORTING_DURATION seconds after this
	/// time.
	/// </summary>
	private float sortingStartedAt;

	private List<TurnListItem> items = new List<TurnListItem>();
	[SerializeField]
	private GameObject itemPrefab;
	[SerializeField]
	private Transform listAnchor;

	[SerializeField]
	private GUIAnchor topAnchor;

	[SerializeField]
	private Transform limitAnchor;

	[SerializeField]
	private exSpriteFont limitTurnText;

	[SerializeField]
	private Renderer limitTurnEmitBgRenderer;

	[SerializeField]
	private exSprite m_ExceedingTex = null;

	[SerializeField]
	private exSprite m_RemainingTex = null;

	[SerializeField]
	private exSprite m_MinusTex = null;

	private EX2D_Button currentButton = null;
	private EX2D_Button prevButton = null;
	/// <summary>
	/// Index of the next live group member to pan to; it resets whenever a different button is
	/// pressed.
	/// </summary>
	private int lookCount = 0;

	private float verticalSpeed     = 4f;
	private float horizontalSpeed   = 6.4f;

	/// <summary>
	/// Tracks only the slide of listAnchor, separately from the menu's own state from GetState.
	/// </summary>
	private State turnListState;

	public override void OnButtonPressed(EX2D_Button iButton)
	{
		currentButton = iButton;

		var group = iButton.GetComponent<TurnListItem>().Atb.GetGroup();

		// prevButton is only updated in the multi-member branch, so pressing a single-member item
		// leaves the previous cycle in place.
		if(currentButton != prevButton) lookCount = 0;
		if(group.Members.Count() == 1)
			Singleton<BattleManager>.I.BattleCamera.Pan(iButton.gameObject.GetComponent<TurnListItem>().Atb.Owner.CacheTrans.position,0.5f);
		else
		{
			// Only members that are alive and active are cycled. For example, with three such
			// members, repeated presses pan to members 0, 1, 2 and then back to 0.
			var speedCounters = group.Members.Where(c => !c.Owner.IsDead && c.gameObject.activeSelf).ToArray();
			if(speedCounters.Length == 0) return;
			// Taking the modulo again covers a group that shrank since the last press.
			lookCount = lookCount%speedCounters.Length;
			Vector3 lookPosition = speedCounters[lookCount].Owner.CacheTrans.position;
			Singleton<BattleManager>.I.BattleCamera.Pan(lookPosition,0.5f);
			lookCount++;
			lookCount = lookCount%speedCounters.Length;
			prevButton = currentButton;
		}
	}
	
	public void Open(bool updateList = false)
    {
		_logger.LogDebug("Open(updateList = {0})", updateList);
		if (updateList)
			UpdateTurnList();

		// When the menu is already open, only the list slide is repeated, and only if an update
		// was asked for.
		if (GetState() == State.Opened || GetState() == State.Opening)
        {
			if (updateList)
				OpenTurnList();
            return;
        }
        base.Open("None");
		// Reset so that OpenTurnList does not return early because of a state left over from a
		// previous open.
		turnListState = State.Closed;
		OpenTurnList();
    }

	public override void Close(string animationName = "None")
	{
		_logger.LogDebug("Close(animationName = {0})", animationName);
		if (GetState() == State.Closed || GetState() == State.Closing)
			return;

		// The base Close runs only when the slide-out has finished, so the list visibly leaves
		// before the menu closes.
		CloseTurnList(() => base.Close("None"));
		limitAnchor.gameObject.SetActive(false);
    }

	public void OpenTurnList(bool updateList = false)
	{
		if (turnListState == State.Opened || turnListState == State.Opening)
			return;

		turnListState = State.Opening;
		if (updateList)
			UpdateTurnList();

		iTween.Stop(listAnchor.gameObject);

		// Pushes the list 200 units to the right; the tween then pulls it back to the origin.
		listAnchor.transform.localPosition = Vector3Utils.AddX(listAnchor.transform.localPosition, 200);

		Hashtable args = new Hashtable();
		args["from"] = 0;
		args["to"] = 1.0f;
		args["speed"] = horizontalSpeed;
		args["onupdate"] = (Action<float>)((t) =>
		{
			// Lerps from the current position rather than a fixed start, so each update closes a
			// fraction t of the remaining gap.
			listAnchor.transform.localPosition = Vector3.Lerp(listAnchor.transform.localPosition, Vector3.zero, t);
		});
		args["oncomplete"] = (Action)(() => turnListState = State.Opened);
		iTween.ValueTo(listAnchor.gameObject, args);
	}

	public void CloseTurnList(Action onComplete)
	{
		if (turnListState == State.Closed || turnListState == State.Closing)
			return;

		turnListState = State.Closing;

		iTween.Stop(listAnchor.gameObject);
		listAnchor.transform.localPosition = Vector3.zero;

		Hashtable args = new Hashtable();
		args["from"] = 0;
		args["to"] = 1.0f;
		args["speed"] = horizontalSpeed;
		args["onupdate"] = (Action<float>)((t) =>
		{
			listAnchor.transform.localPosition = Vector3.Lerp(listAnchor.transform.localPosition, Vector3.right * 200, t);
		});
		args["oncomplete"] = (Action)(() =>
		{
			// onComplete runs before the state becomes Closed, so a callback that calls
			// OpenTurnList still sees Closing and returns.
			if (onComplete != null)
				onComplete();
			turnListState = State.Closed;
		});
		iTween.ValueTo(listAnchor.gameObject, args);
	}

	public bool IsSorting
	{
		get
		{
			// For example, if sorting started at 10.0 seconds, this stays true until 11.0.
			return sortingStartedAt + SORTING_DURATION > Time.time;
		}
		private set
		{
			// Assigning false does nothing; sorting only ends when the duration runs out.
			if (value)
				sortingStartedAt = Time.time;
		}
	}

	public void Refresh()
	{
		_logger.LogDebug("Refresh()");
		ClearListItems();
		int index = 1;

		foreach (var group in Singleton<BattleManager>.I.Groups)
		{
			TurnListItem item = ((GameObject)UnityEngine.Object.Instantiate(itemPrefab)).GetComponent<TurnListItem>();
			// Each item represents its group through the group's first member.
			item.Initialize(group.Members.First());

			items.Add(item);

			item.CacheTrans.parent = listAnchor;

			// Groups whose members are all immobile get a hidden item pushed back on z, and they
			// use no slot index, so visible items keep consecutive positions.
			if(group.Members.All(m => m.Immobile))
			{
				item.CacheTrans.localPosition = Vector3.forward;
				item.gameObject.SetActive(false);
			}
			else
			{
				SetPosition(item, index);
				index++;
			}
		}
		UpdateOrderNumber();
	}

	private void SetPosition(TurnListItem item, int index)
	{
		// Slot n sits n item heights down; with Size.y of 40, index 3 gives y -120. The first slot
		// is also moved 20 units left to stand out.
		item.CacheTrans.localPosition = (Vector3.zero + (Vector3.down * (item.Size.y * index)));

		if (index == 1)
			item.CacheTrans.localPosition += Vector3.left * 20.0f;
	}

	private TurnListItem CreateItem(SpeedCounter counter, int index)
    {
		TurnListItem item = ((GameObject)UnityEngine.Object.Instantiate(itemPrefab)).GetComponent<TurnListItem>();
        item.Initialize(counter);
		item.CacheTrans.parent = listAnchor;
		SetPosition(item, index);
		return item;
    }

	public void Reflesh(List<SpeedCounter> counters)
	{
		_logger.LogDebug("Reflesh(List = {0})", counters.Count);
		ClearListItems();
		int index = 1;

		foreach (var counter in counters)
		{
			TurnListItem item = CreateItem(counter, index);
			items.Add(item);
			index++;
		}
		UpdateOrderNumber();
	}

    public void SwapItem(SpeedCounter from, SpeedCounter to)
    {
		_logger.LogDebug("SwapItem(from = {0}, to = {1})", from, to);
		// Swaps are ignored while a sort animation is running.
		if (IsSorting)
			return;

		int index = items.FindIndex(i => i.Atb == from);
		if(index >= 0)
		{
			var order = items[index].OrderNumber;
			_logger.LogDebug("order = {0}, index = {1}", order, index);
			UnityEngine.Object.Destroy(items[index].gameObject);
			// The new item takes the same list slot and keeps the old order number, so numbering
			// stays unchanged.
			items[index] = CreateItem(to, index+1);
			items[index].UpdateOrderNum(order);
		}
	}

	public void UpdateTurnList()
	{
		_logger.LogDebug("UpdateTurnList()");
		if (items == null)
		{
			Debug.LogError("items is null");
			return;
		}

		// Only mobile items take part in the sort; all others are parked by
		// UpdateListItemPosition.
		var vItems = items.Where(i => !i.Atb.Immobile);

		if (vItems.Count() == 0)
		{
			Debug.LogError("items is Empty");
			return;
		}

		if (IsSorting)
			return;

		IsSorting = true;

		TurnListItem lastItem = vItems.Last();
		TurnListItem firstItem = vItems.First();
		
		// Stops running tweens and records start positions, so each vertical lerp below starts
		// from a fixed point.
		UpdateCachePositions();

		Hashtable args = new Hashtable();
		args["from"] = 0.0f;
		args["to"] = 1.0f;
		args["speed"] = verticalSpeed;
		args["onupdate"] = (Action<float>)((t) =>
		{
			UpdateListItemPosition(firstItem, lastItem, t);
		});
		args["easetype"] = iTween.EaseType.easeInOutQuad;
		args["oncomplete"] = (Action)(() => 
		{
			ShowFirstListItem(firstItem);
		});
		// Order matters: the first item slides out and is renumbered, then the vertical tween
		// runs, and only at its end does ShowFirstListItem slide the first item back in.
		HideFirstListItem(firstItem, () => iTween.ValueTo(base.gameObject, args));
	}

	private void UpdateListItemPosition(TurnListItem firstItem, TurnListItem lastItem, float t)
	{
		_logger.LogDebug("UpdateListItemPosition()");
		foreach (TurnListItem item in items)
		{
			// lastItem is left where it is during the vertical tween.
			if (item == lastItem) // skip last item
				continue;

			if (!item.Atb.Immobile)
			{
				item.gameObject.SetActive(true);

				float x = 0;

				if (item.OrderNumber == 1)
				{
					_logger.LogDebug("first item: {0}", item);
					var v = item.CacheTrans.localPosition;
					// Only the item now first moves toward the -20 offset that SetPosition gives
					// slot 1; every other item goes to x 0.
					x = Mathf.Lerp(v.x, -20.0f, t);
				}

				float y = Mathf.Lerp(
					item.CacheLocalPosition.y,
					item.Size.y * -item.OrderNumber,
					t);
				// z grows with order number, so later items sit behind earlier ones.
				item.CacheTrans.localPosition = new Vector3(x, y, (item.OrderNumber - 1) / 10.0f);
			}
			else
			{
				// Immobile items are hidden 200 units to the right of the first item, and their
				// tweens are stopped.
				item.CacheTrans.localPosition = Vector3Utils.AddX(firstItem.CacheTrans.localPosition, 200);
				item.gameObject.SetActive(false);
				iTween.Stop(item.gameObject);
			}
		}
	}

	private void UpdateOrderNumber()
	{
		_logger.LogDebug("UpdateOrderNumber()");
		int index = 1;
		foreach (TurnListItem item in items)
		{
			if (!item.Atb.Immobile)
			{
				// Numbers run from 1 in list order and skip immobile items, matching the slots
				// used by Refresh.
				item.UpdateOrderNum(index);
				_logger.LogDebug("updated: {0}", item);
				index++;
			}
		}
	}

    private void HideFirstListItem(TurnListItem item, Action onComplete)
    {
		_logger.LogDebug("HideFirstListItem(item = {0})", item);
		float fromX = item.CacheTrans.localPosition.x;
		float toX = item.CacheTrans.localPosition.x + item.Size.x;

		Hashtable args = new Hashtable();
		args["from"] = 0;
        args["to"] = 1.0f;
		args["speed"] = horizontalSpeed;
		args["onupdate"] = (Action<float>)((t) =>
		{
			item.CacheTrans.localPosition = Vector3Utils.MergeX(item.CacheTrans.localPosition, Mathf.Lerp(fromX, toX, t));
		});
		args["easetype"] = iTween.EaseType.easeInQuad;
		args["oncomplete"] = (Action<float>)((t) =>
		{
			UpdateOrderNumber();
			// Once the number is updated, the item jumps to the y of its new slot while still
			// pushed out to the right.
			item.CacheTrans.localPosition = Vector3Utils.MergeY(item.CacheTrans.localPosition, item.Size.y * -item.OrderNumber);
			if (onComplete != null)
                onComplete();
		});
		iTween.ValueTo(item.gameObject, args);
	}

	private void ShowFirstListItem(TurnListItem item)
	{
		_logger.LogDebug("ShowFirstListItem(item = {0})", item);
		if (item == null || item.gameObject == null)
			return;

		iTween.Stop(item.gameObject);
		// Slides the item from wherever it is to the -20 offset of the first slot.
		float fromX = item.CacheTrans.localPosition.x;
		float toX = -20.0f;

		Hashtable args = new Hashtable();
		args["from"] = 0.0f;
		args["to"] = 1.0f;
		args["speed"] = horizontalSpeed;
		args["onupdate"] = (Action<float>)((t) =>
		{
			item.CacheTrans.localPosition = Vector3Utils.MergeX(item.CacheTrans.localPosition, Mathf.Lerp(fromX, toX, t));
		});
		args["easetype"] = iTween.EaseType.easeInOutQuad;
		iTween.ValueTo(item.gameObject, args);
	}

	private void UpdateCachePositions()
	{
		_logger.LogDebug("UpdateCachePositions()");
		foreach (TurnListItem item in items)
		{
			iTween.Stop(item.gameObject);
			item.UpdateCachePosition();
		}
	}

	public void ClearListItems()
	{
		foreach (TurnListItem item in items)
		{
			UnityEngine.Object.Destroy(item.gameObject);
		}
		items.Clear();
	}

	public void SetActiveLimitTurn(bool active)
	{
		limitAnchor.gameObject.SetActive(active);

		// With the limit shown, the top anchor moves 80 units further down, from 60 to 140, to
		// make room for it.
		topAnchor.PixelOffset = new Vector3(64.0f, 60.0f + ((active) ? 80.0f : 0.0f), 0.0f);
	}

    public void AddLimitTurnAnimation()
    {
        // Scales the limit display between 1 and 1.2 back and forth every 0.3 seconds until
        // StopLimitTurnAnimation resets it.
        iTween.ScaleTo(limitAnchor.gameObject, iTween.Hash("x", 1.2f, "y", 1.2f, "z", 1.2f, "looptype", iTween.LoopType.pingPong, "time", 0.3f));
    }

    public void StopLimitTurnAnimation()
	{
		iTween.Stop(limitAnchor.gameObject);
		limitAnchor.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
	}

	public void SetLimitTurnText(string limit)
	{
		limitTurnText.text = limit;
		limitTurnText.Commit();
	}

	public void SetEmitLimitTurnBg(float speed, float r, float g, float b)
	{
		limitTurnEmitBgRenderer.enabled = true;
		// val stays between 0 and 0.5; with speed 2 the pulse peaks about twice per second.
		float val = Mathf.Abs(Mathf.Sin(3.14f * Time.time * speed)) / 2;
		limitTurnEmitBgRenderer.material.SetColor("_Emission", new Color(val * r, val * g, val * b, val));
	}

	void LateUpdate()
	{
		float speed = 1;
		float gb = 1;

		int limitTurnVal = 0;
		if(int.TryParse(limitTurnText.text, out limitTurnVal))
		{
			// Fewer turns left means a faster, redder pulse: 1 or fewer gives speed 3 and pure
			// red, while more than 5 gives speed 0.5 and white.
			if (limitTurnVal <= 1)
			{
				speed = 3;
				gb = 0;
			}
			else if (limitTurnVal <= 3)
			{
				speed = 2;
				gb = 0.2f;
			}
			else if (limitTurnVal <= 5)
			{
				speed = 1;
				gb = 0.8f;
			}
			else
			{
				speed = 0.5f;
				gb = 1;
			}
        }
        SetEmitLimitTurnBg(speed, 1.0f, gb, gb);
	    // A failed parse leaves limitTurnVal at 0, which counts as remaining, so the minus sprite
	    // stays hidden.
	    SetSetEmitLimitTurnSTR(limitTurnVal>=0);
	}

	public void SetSetEmitLimitTurnSTR(bool bOnRemain)
	{
		float[] widths = null;
		float[] heights = null;
		float lx, rx, ty, by;
		limitTurnText.CalculateSize(out widths, out heights, out lx, out rx, out ty, out by);

		m_ExceedingTex.enabled = false;
		m_RemainingTex.enabled = false;

		m_MinusTex.enabled = !bOnRemain;
		Vector3 _pos1 = m_MinusTex.transform.localPosition;
		// Places the minus sprite just left of the text's right edge as returned by CalculateSize.
		_pos1.x = -rx + 6;
		m_MinusTex.transform.localPosition = _pos1;
	}
}
