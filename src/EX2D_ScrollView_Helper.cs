/*
 * Lays out a list of GameObjects inside an EX2D_ScrollView as a grid with m_Line items across each
 * row (vertical) or column (horizontal). It keeps the scroll content size, the clip rect and the
 * collider in step with that layout. Items come in through AddItem or AddItemAnimated and take the
 * next computed slot. Removing, sorting, filtering, ordering and SetLineNum each change m_Items
 * and then call RepositionItems, which recomputes every slot, the content size and the clipper.
 * Filter parks failing items in m_ExcludedItems, where they take no slot. The view rect and the
 * fixed item size are cached and reset when the scroll view reports a transform change.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class EX2D_ScrollView_Helper : MonoBehaviour
{
	/// <summary>
	/// Filled on first use by the ScrollView, Clipper and Orientation properties, from components
	/// on this same GameObject.
	/// </summary>
	private EX2D_ScrollView m_ScrollView;
	private GUIClip m_Clipper;
	private ScrollViewOrientationHandler m_Orientation;

	// Element size
	[SerializeField]
	[HideInInspector]
	private int m_ItemSize;

	// The margin space between each element
	[SerializeField]
	[HideInInspector]
	private int m_Margin;

	// The space between the head//tail and the first//last element
	[HideInInspector]
	[SerializeField]
	private int m_EndMargin;

	// The number of element in a line
	[SerializeField]
	private int m_Line = 1;

	// Element width
	[SerializeField]
	private int m_ItemWidth;

	// Element height
	[SerializeField]
	private int m_ItemHeight;

	// The margin space between each element in x axis
	[SerializeField]
	private int m_MarginWidth;

	// The margin space between each element in y axis
	[SerializeField]
	private int m_MarginHeight;

	// The space between the head and the first element
	[SerializeField]
	private int m_HeadMargin;

	// The space between the tail and the last element
	[SerializeField]
	private int m_TailMargin;

	/// <summary>
	/// Added to every computed item position; its z also shifts each item's depth.
	/// </summary>
	[SerializeField]
	private Vector3 m_ScrollItemOffset;

	/// <summary>
	/// Depth step per row (vertical) or column (horizontal): z = col * m_ZStep + offset.z - 1, so
	/// with a step of 0.1 the third row (col 2) sits at offset.z - 0.8.
	/// </summary>
	[SerializeField]
	private float m_ZStep;

	/// <summary>
	/// When set, RepositionItems hands its work to this creator and returns, and OnScrollPosReseted
	/// and SetButtonsSoundEnable route through it.
	/// </summary>
	[SerializeField]
	private EquipmentScrollViewListItemCreator listItemCreator;

	/// <summary>
	/// When false, UpdateColliderSize leaves the BoxCollider untouched.
	/// </summary>
	[SerializeField]
	private bool m_FitColliderToScrollView = true;

	/// <summary>
	/// When true, positions, sizes and content length come from each item's ListItemContainer width
	/// and height instead of m_ItemWidth and m_ItemHeight.
	/// </summary>
	[SerializeField]
	private bool itemSizeIsVariable;


	/// <summary>
	/// When true, items are shrunk by min(view extent / (item extent * m_Line), 1) so that one full
	/// line fits across the view, and positions use the same ratio.
	/// </summary>
	[SerializeField]
	private bool itemFitToScrollView;

	/// <summary>
	/// Local position of the first slot relative to the view centre; set by UpdateStartPosition and
	/// read by every layout formula.
	/// </summary>
	private Vector2 m_StartPosition;

	/// <summary>
	/// Cached view rect; a width below float.Epsilon marks it as stale.
	/// </summary>
	private Rect m_CachedScrollViewAreaRect;

	/// <summary>
	/// Cached scaled fixed item size; GetItemSize recomputes it whenever x is below float.Epsilon.
	/// </summary>
	private Vector3 m_CachedItemSize;

	private List<GameObject> m_Items = new List<GameObject> ();

	/// <summary>
	/// Items hidden by Filter; they take no slot, but Clear still destroys them and UpdateListItems
	/// still visits them.
	/// </summary>
	private List<GameObject> m_ExcludedItems = new List<GameObject> ();

	/// <summary>
	/// Set in Start; before that UpdateClipper returns at once unless forced, so the call from
	/// Awake has no effect.
	/// </summary>
	private bool m_Started;

	private void Awake ()
	{
		UpdateStartPosition ();
		UpdateClipper ();
		// Rect.MinMaxRect with all four corners equal gives width 0, the stale marker
		// ScrollViewAreaRect checks for.
		m_CachedScrollViewAreaRect = Rect.MinMaxRect (float.MinValue, float.MinValue, float.MinValue, float.MinValue);
		m_CachedItemSize = Vector3.zero;
		ScrollView.ScrollViewTransformModified += OnScrollViewSizeUpdated;
	}

	private void Start ()
	{
		m_Started = true;
	}

	/// <summary>
	/// Invalidates both caches so the next ScrollViewAreaRect and GetItemSize calls rebuild them
	/// from the new size and scale; item positions are not recalculated here.
	/// </summary>
	public void OnScrollViewSizeUpdated (EX2D_ScrollView scrollView)
	{
		m_CachedScrollViewAreaRect = Rect.MinMaxRect (float.MinValue, float.MinValue, float.MinValue, float.MinValue);
		m_CachedItemSize = Vector3.zero;
	}

	/// <summary>
	/// Forwards to listItemCreator when one is assigned; otherwise it does nothing.
	/// </summary>
	public void OnScrollPosReseted()
	{
		if (this.listItemCreator != null) {
			this.listItemCreator.ResetCullingCandidateList();
		}
	}

	/// <summary>
	/// For an existing index it returns the item's current localPosition, which can differ from the
	/// computed slot while a tween runs, or zero when that entry is null or destroyed; past the
	/// end, or with forceCulculate, it computes the slot.
	/// </summary>
	public Vector3 GetItemPosition (int index, bool forceCulculate = false)
	{
		if (index < Items.Count && !forceCulculate) {
			return (Items [index] != null) ? Items [index].transform.localPosition : Vector3.zero;
		} else {
			return CalculateItemPosition (index);
		}
	}

	private Vector3 CalculateItemPosition (int index)
	{
		float x = 0;
		float y = 0;

		int col = index / m_Line;
		int line = index % m_Line;
		
		// Variable sizes apply only to indexes already in Items, because the loops read each
		// earlier item's ListItemContainer; other indexes use the fixed-size formulas.
		if (itemSizeIsVariable && index < Items.Count) {
			int totalAnotherDirectionItemSize = 0;
			int mainDirectionItemSize = 0;

			if (ScrollView.direction == EX2D_ScrollView_Direction.Vertical) {
				// Sums the heights of all earlier items for the offset along the scroll axis,
				// while the step across uses the width of the last earlier item; for index 0 both
				// stay 0.
				for (int i = 0; i < index; i++) {
					var itemContainer = Items [i].GetComponent<ListItemContainer> ();
					totalAnotherDirectionItemSize += itemContainer.height;
					mainDirectionItemSize = itemContainer.width;
				}
				x = m_StartPosition.x + (mainDirectionItemSize + m_MarginWidth) * line + m_ScrollItemOffset.x;
				y = m_StartPosition.y - (m_HeadMargin + totalAnotherDirectionItemSize + m_MarginHeight * col) + m_ScrollItemOffset.y;
			} else {
				// Mirror of the vertical case: widths are summed along the axis, and the height of
				// the last earlier item sets the step across.
				for (int i = 0; i < index; i++) {
					var itemContainer = Items [i].GetComponent<ListItemContainer> ();
					mainDirectionItemSize += itemContainer.width;
					totalAnotherDirectionItemSize = itemContainer.height;
				}
				x = -m_StartPosition.x + (m_HeadMargin + mainDirectionItemSize + m_MarginWidth * col) + m_ScrollItemOffset.x;
				y = m_StartPosition.y - (totalAnotherDirectionItemSize + m_MarginHeight) * line + m_ScrollItemOffset.y;
			}
		} else {
			
			// Both directions read the same m_ItemWidth and m_ItemHeight; only the view extent
			// compared against differs.
			if (itemFitToScrollView) {
				float mofumofuScreenSize;
				float mofumofuItemWidth;
				float mofumofuItemHeight;
				if (ScrollView.direction == EX2D_ScrollView_Direction.Vertical) {
					mofumofuScreenSize = ScrollView.ScrollViewSize.x;
					mofumofuItemWidth = m_ItemWidth;
					mofumofuItemHeight = m_ItemHeight;
				} else {
					mofumofuScreenSize = ScrollView.ScrollViewSize.y;
					mofumofuItemWidth = m_ItemWidth;
					mofumofuItemHeight = m_ItemHeight;
				}
				
				float scale;
				if (ScrollView.direction == EX2D_ScrollView_Direction.Vertical) {
					// Example: a view width of 600 with item width 250 and m_Line 3 gives 600 /
					// 750 = 0.8, so x and the row step shrink to 80%; ratios above 1 are clamped,
					// so items are never enlarged.
					scale = mofumofuScreenSize / (mofumofuItemWidth * m_Line);
					scale = Mathf.Min (scale, 1.0f);
					x = m_StartPosition.x + (mofumofuItemWidth + m_MarginWidth) * line + m_ScrollItemOffset.x;
					y = m_StartPosition.y - (m_HeadMargin + (mofumofuItemHeight + m_MarginHeight) * col * scale) + m_ScrollItemOffset.y;
					// x is scaled after the start position and offset are added, so those shrink
					// along with the item step.
					return new Vector3 (x * scale, y, col * m_ZStep + m_ScrollItemOffset.z - 1);
				} else {
					// The same ratio against view height; here it scales only the column step,
					// while y uses the unscaled item height.
					scale = mofumofuScreenSize / (mofumofuItemHeight * m_Line);
					scale = Mathf.Min (scale, 1.0f);
					// The horizontal fit path steps by col, so items in one column share an x
					// position.
					x = -m_StartPosition.x + (m_HeadMargin + (mofumofuItemWidth + m_MarginWidth) * col * scale) + m_ScrollItemOffset.x;
					y = m_StartPosition.y - (mofumofuItemHeight + m_MarginHeight) * line + m_ScrollItemOffset.y;
					return new Vector3 (x, y , col * m_ZStep + m_ScrollItemOffset.z - 1);
				}
			} else {
				if (ScrollView.direction == EX2D_ScrollView_Direction.Vertical) {
					x = m_StartPosition.x + (m_ItemWidth + m_MarginWidth) * line + m_ScrollItemOffset.x;
					y = m_StartPosition.y - (m_HeadMargin + (m_ItemHeight + m_MarginHeight) * col) + m_ScrollItemOffset.y;
				} else {
					// Horizontal layout steps by col, so items in one column share an x
					// position.
					x = -m_StartPosition.x + (m_HeadMargin + (m_ItemWidth + m_MarginWidth) * col) + m_ScrollItemOffset.x;
					y = m_StartPosition.y - (m_ItemHeight + m_MarginHeight) * line + m_ScrollItemOffset.y;
				}
			}
		}
		
		// Each row or column gets its own depth, and col 0 sits one unit below the offset plane.
		return new Vector3 (x, y , col * m_ZStep + m_ScrollItemOffset.z - 1);
	}

	/// <summary>
	/// Tests overlap only along the scroll axis. Both comparisons are strict, so an item whose edge
	/// just touches the view edge counts as not displayed.
	/// </summary>
	public bool IsItemDisplayedInViewArea(int index) {
		Rect visitableRect = this.ScrollViewAreaRect();
		Rect itemRect = GetItemRect(index);
		
		if (ScrollView.direction == EX2D_ScrollView_Direction.Vertical) {
			return visitableRect.yMin < itemRect.yMax && itemRect.yMin < visitableRect.yMax;
		} else {
			return visitableRect.xMin < itemRect.xMax && itemRect.xMin < visitableRect.xMax;
		}
	}

	/// <summary>
	/// Returns the size in world units, local size times this transform's lossyScale. Variable mode
	/// reads the item's container on every call; for an out-of-range index it falls back to the
	/// cached value, which stays zero there.
	/// </summary>
	public Vector3 GetItemSize (int index = 0)
	{
		if (itemSizeIsVariable) {
			if (index < Items.Count) {
				ListItemContainer itemContainer = Items [index].GetComponent<ListItemContainer> ();
				return Vector3.Scale (new Vector3 ((float)itemContainer.width, (float)itemContainer.height, 0f), base.transform.lossyScale);
			}
		} else if (m_CachedItemSize.x < float.Epsilon) {
			m_CachedItemSize = Vector3.Scale (new Vector3 ((float)m_ItemWidth, (float)m_ItemHeight, 0f), base.transform.lossyScale);
		}
		
		return m_CachedItemSize;
	}

	/// <summary>
	/// Centres a rect on the computed slot after adding the locator's local offset and this
	/// transform's world position, taken relative to the GUIManager position.
	/// </summary>
	public Rect GetItemRect (int index)
	{
		Vector3 itemPosition = this.CalculateItemPosition (index) + m_ScrollView.LocatorTransform.localPosition + base.transform.position - Singleton<GUIManager>.I.transform.position;
		Vector3 itemSize = GetItemSize (index);
		return new Rect (itemPosition.x - itemSize.x / 2f, itemPosition.y - itemSize.y / 2f, itemSize.x, itemSize.y);
	}

	/// <summary>
	/// Unlike GetItemRect, this uses the item's current position for existing indexes, then
	/// converts it to screen-normalized coordinates.
	/// </summary>
	public Rect GetItemNormalizedRect(int index) {
		Vector3 itemPosition = this.GetItemPosition(index) + m_ScrollView.LocatorTransform.localPosition + base.transform.position - Singleton<GUIManager>.I.transform.position;
		Vector3 itemSize = GetItemSize(index);
		return this.CalculateNormalizedRect(itemPosition, itemSize);
	}

	/// <summary>
	/// The slot the next appended item will take; the index equals Items.Count, so the position is
	/// always computed rather than read from a transform.
	/// </summary>
	public Vector3 GetNextItemPosition ()
	{
		return GetItemPosition (m_Items.Count);
	}

	/// <summary>
	/// Tweens the scroll so the item's row starts at the top edge. Example (vertical): start y 300,
	/// head 20, item y 190 gives 300 - 20 - 190 = 90, clamped to [0, content - view]. Horizontal
	/// scrolling uses negative values clamped to [view - content, 0]. Indexes past the end are
	/// ignored.
	/// </summary>
	public void SetItemTop (int index, System.Action onTweenFinished = null)
	{
		if (index >= Items.Count) {
			return;
		}

		Vector3 itemPosition = GetItemPosition (index);
		float scrollPosition = 0f;
		if (ScrollView.direction == EX2D_ScrollView_Direction.Vertical) {
			float maxScroll = ScrollView.ScrollContentSize.y - ScrollView.ScrollViewSize.y;
			scrollPosition = Mathf.Clamp (-itemPosition.y + m_StartPosition.y - m_HeadMargin, 0f, maxScroll);
		} else {
			float minScroll = ScrollView.ScrollViewSize.x - ScrollView.ScrollContentSize.x;
			scrollPosition = Mathf.Clamp (-itemPosition.x - m_StartPosition.x + m_HeadMargin, minScroll, 0f);
		}
		
		ScrollView.SetScrollPositionWithTween (scrollPosition, 1f, onTweenFinished);
	}

	/// <summary>
	/// Centres the block of m_Line items across the view and places the first slot at the leading
	/// edge. Example (vertical): width 100, margin 10, m_Line 3 give a block of 110 * 3 - 10 = 320,
	/// so x = -160 + 50 = -110, the centre of the leftmost item.
	/// </summary>
	public void UpdateStartPosition ()
	{
		// In variable mode the first item's container sets the size across the axis, and the
		// vertical y is the bare top edge with no half-item shift.
		if (itemSizeIsVariable && Items.Count != 0) {
			var firstItem = Items [0].GetComponent<ListItemContainer> ();
			if (ScrollView.direction == EX2D_ScrollView_Direction.Vertical) {
				m_StartPosition.x = ((firstItem.width + m_MarginWidth) * m_Line - m_MarginWidth) * -0.5f + firstItem.width * 0.5f;
				m_StartPosition.y = Mathf.RoundToInt (ScrollView.ScrollViewSize.y * 0.5f);
			} else {
				// x is stored as a positive distance from the centre; CalculateItemPosition
				// subtracts it, placing the first column left of centre.
				m_StartPosition.x = Mathf.RoundToInt (ScrollView.ScrollViewSize.x * 0.5f - firstItem.width * 0.5f);
				m_StartPosition.y = ((firstItem.height + m_MarginHeight) * m_Line - m_MarginHeight) * 0.5f - firstItem.height * 0.5f;
			}
		} else {
			if (ScrollView.direction == EX2D_ScrollView_Direction.Vertical) {
				m_StartPosition.x = ((m_ItemWidth + m_MarginWidth) * m_Line - m_MarginWidth) * -0.5f + m_ItemWidth * 0.5f;
				m_StartPosition.y = Mathf.RoundToInt (ScrollView.ScrollViewSize.y * 0.5f - m_ItemHeight * 0.5f);
			} else {
				m_StartPosition.x = Mathf.RoundToInt (ScrollView.ScrollViewSize.x * 0.5f - m_ItemWidth * 0.5f);
				m_StartPosition.y = ((m_ItemHeight + m_MarginHeight) * m_Line - m_MarginHeight) * 0.5f - m_ItemHeight * 0.5f;
			}
		}
	}

	/// <summary>
	/// Pushes the view area, in screen-normalized coordinates, into the GUIClip on this object and
	/// lets it update its camera around the view centre.
	/// </summary>
	public void UpdateClipper (bool force = false)
	{
		if (!m_Started && !force) {
			return;
		}
		if (Clipper != null) {
			Vector2 center = (Vector2)this._CalculateCenterInWorld ();
			Clipper.Rect = this.NormalizedScrollViewAreaRect ();
			Clipper.UpdateCameraRect (center);
		}
	}

	/// <summary>
	/// View rect relative to the GUI camera position, centred on the scroll view and scaled by its
	/// lossyScale; built once and reused until OnScrollViewSizeUpdated resets it.
	/// </summary>
	private Rect ScrollViewAreaRect ()
	{
		if (m_CachedScrollViewAreaRect.width < float.Epsilon) {
			Vector3 centerInWorld = this._CalculateCenterInWorld ();
			Vector3 sizeInWorld = Vector3.Scale ((Vector3)ScrollView.ScrollViewSize, ScrollView.transform.lossyScale);
			m_CachedScrollViewAreaRect = new Rect (centerInWorld.x - sizeInWorld.x / 2f, centerInWorld.y - sizeInWorld.y / 2f, sizeInWorld.x, sizeInWorld.y);
		}
		return m_CachedScrollViewAreaRect;
	}

	/// <summary>
	/// The same area as ScrollViewAreaRect, but recomputed on every call and then normalized.
	/// </summary>
	private Rect NormalizedScrollViewAreaRect ()
	{
		Vector3 centerInWorld = this._CalculateCenterInWorld ();
		Vector3 sizeInWorld = Vector3.Scale ((Vector3)ScrollView.ScrollViewSize, ScrollView.transform.lossyScale);

		return CalculateNormalizedRect(centerInWorld, sizeInWorld);
	}

	/// <summary>
	/// Turns a camera-relative centre and size into a viewport rect where the visible screen spans
	/// 0 to 1 on each axis.
	/// </summary>
	private Rect CalculateNormalizedRect(Vector3 centerInWorld, Vector3 sizeInWorld) {
		Vector2 normalizedPosition = NormalizedPosition ((Vector2)centerInWorld);
		Vector2 normalizedSize = NormalizedSize ((Vector2)sizeInWorld);

		float normalizedCenterX = normalizedPosition.x;
		float normalizedCenterY = normalizedPosition.y;

		float normalizedWidth = normalizedSize.x;
		float normalizedHeight = normalizedSize.y;

		return new Rect(normalizedCenterX - normalizedWidth / 2f, normalizedCenterY - normalizedHeight / 2f, normalizedWidth, normalizedHeight);
	}

	/// <summary>
	/// Visible extent of the orthographic GUI camera: the height is twice orthographicSize and the
	/// width is that height times aspect, so size 320 at aspect 1.5 gives 960 x 640.
	/// </summary>
	private Vector2 ScreenSize()
	{
		Camera guiCamera = ScrollView.GetGUICamera ();

		float length = guiCamera.orthographicSize * 2;
		float width = length * guiCamera.aspect;

		return new Vector2 (width, length);
	}

	/// <summary>
	/// The camera centre maps to 0.5; x = 240 on a 960-wide screen gives 0.25 + 0.5 = 0.75.
	/// </summary>
	private Vector2 NormalizedPosition (Vector2 positionInWorld)
	{
		float width = ScreenSize ().x;
		float height = ScreenSize ().y;

		float normalX = positionInWorld.x / width + .5f;
		float normalY = positionInWorld.y / height + .5f;

		return new Vector2(normalX, normalY);
	}

	/// <summary>
	/// A 480-wide area on a 960-wide screen gives 0.5.
	/// </summary>
	private Vector2 NormalizedSize (Vector2 sizeInWorld)
	{
		float width = ScreenSize ().x;
		float height = ScreenSize ().y;

		float normalizedWidth = sizeInWorld.x / width;
		float normalizedHeight = sizeInWorld.y / height;

		return new Vector2(normalizedWidth, normalizedHeight);
	}

	/// <summary>
	/// Sets the content length along the scroll axis from the items and layout, keeps the other
	/// axis and adds ofsX and ofsY. A zero m_Line returns early, before the divisions below.
	/// </summary>
	public void UpdateScrollContentSize (float ofsX = 0f, float ofsY = 0f)
	{
		if (m_Line == 0) {
			return;
		}
		// Ceiling division counts rows (vertical) or columns: 7 items with m_Line 3 make 3.
		int itemsPerColumn = m_Items.Count / m_Line;
		if (m_Items.Count % m_Line != 0) {
			itemsPerColumn++;
		}
		if (!itemSizeIsVariable) {
			if (ScrollView.direction == EX2D_ScrollView_Direction.Vertical) { 
				// Example: 3 rows of height 80, margin 10, head and tail 20 give 20 + 20 + 90 * 3
				// - 10 = 300; the vertical branch then adds 60 more.
				int contentLength = m_HeadMargin + m_TailMargin + (m_ItemHeight + m_MarginHeight) * itemsPerColumn - m_MarginHeight;
				if (itemFitToScrollView) {
					// Multiplies by view width over the width of one full line, without the clamp
					// to 1 applied to the items.
					contentLength = Mathf.RoundToInt(contentLength * ScrollView.ScrollViewSize.x / (m_ItemWidth * m_Line));
				}
				ScrollView.ScrollContentSize = new Vector2 (ScrollView.ScrollContentSize.x + ofsX, contentLength + ofsY + 60);
			} else {
				int contentLength = m_HeadMargin + m_TailMargin + (m_ItemWidth + m_MarginWidth) * itemsPerColumn - m_MarginWidth;
				if (itemFitToScrollView) {
					contentLength = Mathf.RoundToInt(contentLength * ScrollView.ScrollViewSize.y / (m_ItemHeight * m_Line));
				}
				ScrollView.ScrollContentSize = new Vector2(contentLength + ofsX, ScrollView.ScrollContentSize.y + ofsY);
			}
		} else {
			if (ScrollView.direction == EX2D_ScrollView_Direction.Vertical) { 
				int contentLength = m_HeadMargin + m_TailMargin;
				// Variable mode adds every item's height plus one margin whatever m_Line is, then
				// removes the trailing margin.
				foreach (var item in Items) {
					var itemContainer = item.GetComponent<ListItemContainer> ();
					contentLength += itemContainer.height + m_MarginHeight;
				}
				contentLength -= m_MarginHeight;
				ScrollView.ScrollContentSize = new Vector2 (ScrollView.ScrollContentSize.x + ofsX, contentLength + ofsY + 60);
			} else {
				int contentLength = m_HeadMargin + m_TailMargin;
				foreach (var item in Items) {
					var itemContainer = item.GetComponent<ListItemContainer> ();
					contentLength += itemContainer.width + m_MarginWidth;
				}
				contentLength -= m_MarginWidth;
				ScrollView.ScrollContentSize = new Vector2 (contentLength + ofsX, ScrollView.ScrollContentSize.y + ofsY);
			}
		}
		
		// UpdateClipper still does nothing before Start.
		if (Clipper != null) {
			this.UpdateClipper ();
		}
	}

	/// <summary>
	/// Casts base.collider directly, so the object needs a BoxCollider whenever
	/// m_FitColliderToScrollView is true; the collider keeps its depth.
	/// </summary>
	public void UpdateColliderSize ()
	{
		if (!m_FitColliderToScrollView) {
			return;
		}
		BoxCollider boxCollider = (BoxCollider)base.collider;
		boxCollider.size = new Vector3 (ScrollView.ScrollViewSize.x, ScrollView.ScrollViewSize.y, boxCollider.size.z);
	}
	
	/// <summary>
	/// Counts up while m_Line items and their inner margins are narrower than the view, then steps
	/// back one. Example: view 350, item 100, margin 10 gives 100, 210 and 320 (all below 350),
	/// then 430 stops the loop, leaving m_Line at 3. A view narrower than one item leaves 0.
	/// </summary>
	public void UpdateLineNum ()
	{
		if (ScrollView.direction == EX2D_ScrollView_Direction.Vertical) { 
			// A zero item size could keep the loop bound from ever growing past the view, so
			// m_Line is left unchanged.
			if (m_ItemWidth == 0) {
				return;
			}
			m_Line = 1;
			while (ScrollView.ScrollViewSize.x > (m_ItemWidth + m_MarginWidth) * m_Line - m_MarginWidth) {
				m_Line++;
			}
			m_Line--;
		} else {
			if (m_ItemHeight == 0) {
				return;
			}
			m_Line = 1;
			while (ScrollView.ScrollViewSize.y > (m_ItemHeight + m_MarginHeight) * m_Line - m_MarginHeight) {
				m_Line++;
			}
			m_Line--;
		}
	}
	
	/// <summary>
	/// Uses the same clamped ratio as CalculateItemPosition, so item scales match the fitted
	/// positions.
	/// </summary>
	private void RescaleItems ()
	{
		foreach (GameObject item in m_Items) {
			if (item == null) {
				continue;
			}
			if (ScrollView.direction == EX2D_ScrollView_Direction.Vertical) { 
				Vector3 localScale = Vector3.one * Mathf.Min (ScrollView.ScrollViewSize.x / (m_ItemWidth * m_Line), 1f);
				item.transform.localScale = localScale;
			} else {
				Vector3 localScale = Vector3.one * Mathf.Min (ScrollView.ScrollViewSize.y / (m_ItemHeight * m_Line), 1f);
				item.transform.localScale = localScale;
			}
		}
	}

	/// <summary>
	/// Lays every item out again in list order. Null entries are skipped without using up an index,
	/// so they leave no gap. Only easeTarget is tweened, over 0.25 s; the others jump into place.
	/// </summary>
	public void RepositionItems (Transform easeTarget = null)
	{
		if (listItemCreator != null) {
			listItemCreator.RepositionItems();
			return;
		}

		if (itemFitToScrollView) {
			RescaleItems();
		}
		
		// Recomputed first because in variable mode the start position depends on the current
		// first item.
		UpdateStartPosition ();
		int index = 0;

		foreach (GameObject item in m_Items) {
			if (item == null) {
				continue;
			}
			Vector3 position = this.CalculateItemPosition (index);
			if (easeTarget != null && easeTarget.Equals (item.transform)) {
				iTween.MoveTo (item.gameObject, iTween.Hash (new object[] {
						"position",
						position,
						"islocal",
						true,
						"time",
						0.25f,
						"easetype",
						iTween.EaseType.easeInOutQuart
					}));
			} else {
				item.transform.localPosition = position;
			}
			index++;
		}
		
		UpdateScrollContentSize ();
		UpdateClipper ();
	}

	/// <summary>
	/// The fixed-size slot is taken before the add because GetNextItemPosition indexes by
	/// Items.Count. In variable mode the item must already be listed for its size to count, so the
	/// slot is recomputed afterwards with forceCulculate.
	/// </summary>
	public void AddItem (GameObject item, bool updateContentSize = false, bool clearItemLocalTransform = false)
	{
		Vector3 nextItemPosition = GetNextItemPosition ();
		ScrollView.Add (item);
		m_Items.Add (item);
		
		if (itemSizeIsVariable) {
			// The first variable-size item defines the start position, so it is set as soon as
			// that item exists.
			if (Items.Count == 1) {
				UpdateStartPosition();
			}
			nextItemPosition = GetItemPosition (Items.Count - 1, true);
		}
		
		item.transform.localPosition = nextItemPosition;

		// Otherwise the scale is divided by the parent's lossyScale: an item of scale 1 under a
		// parent scaled 2 becomes 0.5.
		if (clearItemLocalTransform) {
			item.transform.localScale = Vector3.one;
		} else {
			// Set item scale as 1 by rescale cause parent scale
			item.transform.localScale = new Vector3 (item.transform.localScale.x / item.transform.parent.lossyScale.x, item.transform.localScale.y / item.transform.parent.lossyScale.y, item.transform.localScale.z / item.transform.parent.lossyScale.z);
		}

		// The fit scale replaces whichever scale was set just above.
		if (itemFitToScrollView) {
			Vector3 localScale = Vector3.one;
			if (ScrollView.direction == EX2D_ScrollView_Direction.Vertical) { 
				localScale *= Mathf.Min (ScrollView.ScrollViewSize.x / (m_ItemWidth * m_Line), 1f);
			} else {
				localScale *= Mathf.Min (ScrollView.ScrollViewSize.y / (m_ItemHeight * m_Line), 1f);
			}
			item.transform.localScale = localScale;
		}
		
		if (item.layer != base.gameObject.layer) {
			item.SetLayer (base.gameObject.layer);
		}

		// Left stale unless requested, so a batch of adds can end with a single update.
		if (updateContentSize) {
			UpdateScrollContentSize ();
		}
	}

	/// <summary>
	/// Places items like AddItem, but the item starts distance units to the right and slides to its
	/// slot after delay, over 0.2 s. Its scale is not corrected for the parent, and fit scaling
	/// applies only when sizes are fixed.
	/// </summary>
	public void AddItemAnimated (GameObject item, float delay, float distance = 1000f, bool updateContentSize = false)
	{
		Vector3 nextItemPosition = GetNextItemPosition ();
		ScrollView.Add (item);
		m_Items.Add (item);

		if (itemSizeIsVariable) {
			if (Items.Count == 1) {
				UpdateStartPosition();
			}
			nextItemPosition = GetItemPosition (Items.Count - 1, true);
		} else if (itemFitToScrollView) {
			Vector3 localScale = Vector3.one;
			if (ScrollView.direction == EX2D_ScrollView_Direction.Vertical) { 
				localScale *= Mathf.Min (ScrollView.ScrollViewSize.x / (m_ItemWidth * m_Line), 1f);
			} else {
				localScale *= Mathf.Min (ScrollView.ScrollViewSize.y / (m_ItemHeight * m_Line), 1f);
			}
			item.transform.localScale = localScale;
		}
		
		Vector3 from = nextItemPosition + Vector3.right * distance;

		item.transform.localPosition = from;

		// ValueTo only drives the onupdate callback, which writes the tweened vector to
		// localPosition each frame.
		iTween.ValueTo (item, iTween.Hash (new object[]
		                                   {
			"from",
			from,
			"to",
			nextItemPosition,
			"delay",
			delay,
			"time",
			0.2f,
			"onupdate",
			(Action<Vector3>)delegate(Vector3 p)
			{
				item.transform.localPosition = p;
			}
		}));
		
		if (item.layer != base.gameObject.layer) {
			item.SetLayer (base.gameObject.layer);
		}

		if (updateContentSize) {
			UpdateScrollContentSize ();
		}
	}

	/// <summary>
	/// Takes the object out of whichever list holds it and optionally destroys it. RepositionItems
	/// runs even if the object was in neither list.
	/// </summary>
	public void RemoveItem (GameObject item, bool destroy = true)
	{
		if (m_Items.Contains (item)) {
			m_Items.Remove (item);
		}
		
		if (m_ExcludedItems.Contains (item)) {
			m_ExcludedItems.Remove (item);
		}
		
		if (destroy) {
			UnityEngine.Object.Destroy (item);
		}

		RepositionItems ();
	}

	/// <summary>
	/// The first match in m_Items wins and m_ExcludedItems is searched only after that; with no
	/// match it returns without laying out again.
	/// </summary>
	public void RemoveItem (Predicate<GameObject> match, bool destroy = true)
	{
		GameObject obj = m_Items.Find (match);
		if (obj != null) {
			m_Items.Remove (obj);
		} else {
			obj = m_ExcludedItems.Find (match);
			if (obj != null) {
				m_ExcludedItems.Remove (obj);
			} else {
				return;
			}
		}

		if (destroy) {
			UnityEngine.Object.Destroy (obj);
		}
		
		RepositionItems ();
	}

	/// <summary>
	/// With destroyObject, every item in both lists is destroyed and both lists are emptied.
	/// Otherwise items are only deactivated and excluded items merge back into m_Items. Neither
	/// path lays the items out again.
	/// </summary>
	public void Clear (bool destroyObject = true, bool positionReset = false)
	{
		if (destroyObject) {
			foreach (GameObject item in m_Items) {
				UnityEngine.Object.Destroy (item);
			}
			
			foreach (GameObject item in m_ExcludedItems) {
				UnityEngine.Object.Destroy (item);
			}

			for (int index = 0; index < m_Items.Count; index++) {
				m_Items [index] = null;
			}

			for (int index = 0; index < m_ExcludedItems.Count; index++) {
				m_ExcludedItems [index] = null;
			}
			
			m_Items.Clear ();
			m_ExcludedItems.Clear ();
		} else {
			foreach (GameObject item in m_Items) {
				item.SetActive (false);
			}
			
			foreach (GameObject item in m_ExcludedItems) {
				item.SetActive (false);
			}
			m_Items.AddRange (m_ExcludedItems);
			m_ExcludedItems.Clear ();
		}

		if (positionReset) {
			ScrollView.ResetScrollPos ();
		}
	}

	/// <summary>
	/// Visits shown items first, then filtered-out ones.
	/// </summary>
	public void UpdateListItems (System.Action<GameObject> update)
	{
		foreach (var unit in m_Items) {
			update (unit);
		}
		foreach (var unit in m_ExcludedItems) {
			update (unit);
		}
	}

	public void SetLineNum (int line)
	{
		m_Line = line;
		RepositionItems ();
	}

	/// <summary>
	/// Only m_Items is sorted; excluded items keep their order.
	/// </summary>
	public void Sort (Comparison<GameObject> comparison)
	{
		m_Items.Sort (comparison);
		RepositionItems ();
	}

	/// <summary>
	/// The converter runs on both objects for every comparison.
	/// </summary>
	public void Sort<T> (Comparison<T> comparison, Func<GameObject, T> converter)
	{
		this.Sort ((GameObject a, GameObject b) => comparison (converter (a), converter (b)));
	}

	/// <summary>
	/// First restores the full set, then splits it again: failing items are deactivated and
	/// excluded, passing ones activated. They are removed after the loop because m_Items cannot
	/// change during the foreach. Items restored from the excluded list end up at the end of
	/// m_Items.
	/// </summary>
	public void Filter (Predicate<GameObject> predicate)
	{
		m_Items.AddRange (m_ExcludedItems);
		m_ExcludedItems.Clear ();

		foreach (var obj in m_Items) {
			if (!predicate (obj)) {
				m_ExcludedItems.Add (obj);
				obj.SetActive (false);
			} else {
				obj.SetActive (true);
			}
		}

		foreach (var obj in m_ExcludedItems) {
			m_Items.Remove (obj);
		}

		RepositionItems ();
	}

	public void Filter<T> (Predicate<T> predicate, Func<GameObject, T> converter)
	{
		this.Filter ((GameObject obj) => predicate (converter (obj)));
	}

	/// <summary>
	/// Builds a new list with a stable sort, so a reference to the old Items list no longer follows
	/// later changes.
	/// </summary>
	public void OrderBy<TKey> (Func<GameObject, TKey> keySelector)
	{
		m_Items = m_Items.OrderBy (keySelector).ToList ();
		RepositionItems ();
	}

	public void OrderByDescending<TKey> (Func<GameObject, TKey> keySelector)
	{
		m_Items = m_Items.OrderByDescending (keySelector).ToList ();
		RepositionItems ();
	}

	public int Line {
		get {
			return m_Line;
		}
	}
	
	/// <summary>
	/// The setter swaps the list without laying the items out again.
	/// </summary>
	public List<GameObject> Items {
		get {
			return m_Items;
		}
		set {
			m_Items = value;
		}
	}
	
	public List<GameObject> ExcludedItems {
		get {
			return this.m_ExcludedItems;
		}
		set {
			this.m_ExcludedItems = value;
		}
	}
	
	public EX2D_ScrollView ScrollView {
		get {
			if (m_ScrollView == null) {
				m_ScrollView = base.GetComponent<EX2D_ScrollView> ();
			}
			return m_ScrollView;
		}
	}
	
	public GUIClip Clipper {
		get {
			if (m_Clipper == null) {
				m_Clipper = base.GetComponent<GUIClip> ();
			}
			return m_Clipper;
		}
	}
	
	public ScrollViewOrientationHandler Orientation {
		get {
			if (m_Orientation == null) {
				m_Orientation = base.GetComponent<ScrollViewOrientationHandler> ();
			}
			return m_Orientation;
		}
	}

	/// <summary>
	/// Slides at most the first 40 items in from 1000 units to the right, with start delays of 0.1
	/// + 0.05 * i (item 10 starts at 0.6 s). Each callback adds the tweened offset to the position
	/// captured beforehand, so items end where they started.
	/// </summary>
	public void AnimateSlideIn ()
	{
		for (int i = 0; i < Mathf.Min(m_Items.Count, 40); i++) {
			Vector3 position = m_Items [i].transform.localPosition;
			Transform itemTransform = m_Items [i].transform;
			m_Items[i].transform.localPosition = position + Vector3.right * 1000;
			iTween.ValueTo (m_Items[i], iTween.Hash (new object[]
			{
				"from",
				Vector3.right * 1000,
				"to",
				Vector3.zero,
				"delay",
				0.1f + 0.05f * i,
				"easetype",
				iTween.EaseType.linear,
				"onupdate",
				(Action<Vector3>)delegate(Vector3 p)
				{
					itemTransform.localPosition = p + position;
				}
			}));
		}
	}

	/// <summary>
	/// Sets EnableSound on every EX2D_Button under each item, inactive children included; with a
	/// listItemCreator it visits that creator's culling candidates instead of Items.
	/// </summary>
	public void SetButtonsSoundEnable(bool enable)
	{
		var action = new Action<GameObject>((e) => {
			var buttons = e.GetComponentsInChildren<EX2D_Button>(true);
			foreach (var button in buttons)
			{
				button.EnableSound = enable;
			}
		});

		if (listItemCreator != null) {
			listItemCreator.ForAllCullingCandidate(action);
		} else {
			this.Items.ForEach(action);
		}
	}

	/// <summary>
	/// The scroll view position relative to the GUI camera; the normalizing helpers treat the
	/// camera as the screen centre.
	/// </summary>
	private Vector3 _CalculateCenterInWorld ()
	{
		return ScrollView.transform.position - ScrollView.GetGUICamera ().transform.position;
	}

	/// <summary>
	/// Draws the view bounds in cyan and each item's box at its current position. Outside play mode
	/// it also fills a zero item height, vertical margin, head or tail margin from m_ItemSize,
	/// m_Margin or m_EndMargin, and sets a zero m_Line to 1.
	/// </summary>
	private void OnDrawGizmos ()
	{
		{
			Vector3 center = ScrollView.transform.position;
			Vector3 size = Vector3.Scale ((Vector3)ScrollView.ScrollViewSize, ScrollView.transform.lossyScale);
			Gizmos.color = Color.cyan;
			Gizmos.DrawWireCube (center, size);
		}

		
		for (int i = 0; i < Items.Count; i++) {
			Vector3 center = this.GetItemPosition(i) + m_ScrollView.LocatorTransform.localPosition + base.transform.position;
			Vector3 size = GetItemSize (i);
			Gizmos.DrawWireCube (center, size);
		}

		if (Application.isPlaying) {
			return;	
		}

		if (m_ItemHeight == 0) {
			m_ItemHeight = m_ItemSize;
		}
		
		if (m_MarginHeight == 0) {
			m_MarginHeight = m_Margin;
		}
		
		if (m_HeadMargin == 0) {
			m_HeadMargin = m_EndMargin;
		}
		
		if (m_TailMargin == 0) {
			m_TailMargin = m_EndMargin;
		}
		
		if (m_Line == 0) {
			m_Line = 1;
		}
	}

	/// <summary>
	/// Copies the layout values and recomputes only the start position; items stay where they are
	/// until RepositionItems runs.
	/// </summary>
	public void SetParam (EX2D_ScrollView_Parameter param)
	{
		m_ItemWidth = param.m_ItemWidth;
		m_ItemHeight = param.m_ItemHeight;
		m_MarginWidth = param.m_MarginWidth;
		m_MarginHeight = param.m_MarginHeight;
		m_HeadMargin = param.m_HeadMargin;
		m_TailMargin = param.m_TailMargin;
		m_Line = param.m_Line;
		m_ScrollItemOffset = param.m_ScrollItemOffset;
		UpdateStartPosition ();
	}

	/// <summary>
	/// m_ScrollItemOffset is not passed to this constructor.
	/// </summary>
	public EX2D_ScrollView_Parameter GetParam ()
	{
		return new EX2D_ScrollView_Parameter (m_ItemWidth, m_ItemHeight, m_MarginWidth, m_MarginHeight, m_HeadMargin, m_TailMargin, m_Line);
	}
}
