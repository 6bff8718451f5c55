/*
 * Adapts a scroll view to each orientation. It can set a fixed line count, pin the locator to a
 * frozen position with the scroll collider turned off, and apply an item scale. The base class
 * then works out the size and calls SetSize. SetSize stores the size and, when helper changes are
 * enabled, refreshes line count, start position, item layout, clipper, content size and collider.
 * ScrollView and Helper are fetched lazily from this object and cached.
 */
using UnityEngine;
public class ScrollViewOrientationHandler : SizeAndPositionOrientationHandler {
	public EX2D_ScrollView ScrollView {
		get {
			// Unity's == null also matches a destroyed component, so a stale cache is fetched
			// again.
			if (m_ScrollView == null) {
				m_ScrollView = gameObject.GetComponent<EX2D_ScrollView>();
			}
			return m_ScrollView;
		}
	}

	public EX2D_ScrollView_Helper Helper {
		get {
			if (m_ScrollViewHelper == null) {
				m_ScrollViewHelper = gameObject.GetComponent<EX2D_ScrollView_Helper>();
			}
			return m_ScrollViewHelper;
		}
	}

	public bool EnableHelperChange {
		get {
			return m_EnableHelperChange;
		}
		set {
			m_EnableHelperChange = value;
		}
	}

	public EX2D_ScrollView_Parameter LandscapeParam {
		get {
			return m_LandscapeParam;
		}
		set {
			m_LandscapeParam = value;
		}
	}

	public EX2D_ScrollView_Parameter PortraitParam {
		get {
			return m_PortraitParam;
		}
		set {
			m_PortraitParam = value;
		}
	}



	private EX2D_ScrollView m_ScrollView = null;

	private EX2D_ScrollView_Helper m_ScrollViewHelper = null;

	/// <summary>
	/// A line count of 0 or less leaves the line count to the helper, which recomputes it in
	/// SetSize.
	/// </summary>
	[SerializeField]
		private int m_LandscapeLine = 0;

	[SerializeField]
		private int m_PortraitLine = 0;

	/// <summary>
	/// For a frozen orientation, the locator is pinned to the matching freeze position and the
	/// scroll view's collider is disabled.
	/// </summary>
	[SerializeField]
		private bool m_IsFreezePortrait = false;

	[SerializeField]
		private bool m_IsFreezeLandscape = false;

	[SerializeField]
		private bool m_EnableHelperChange = true;

	[SerializeField]
		private Vector3 m_FreezePosPortrait = Vector3.zero;

	[SerializeField]
		private Vector3 m_FreezePosLandscape = Vector3.zero;

	/// <summary>
	/// The item scale goes onto the locator's x and y and into the scroll view's content scale.
	/// </summary>
	[SerializeField]
		private float m_LandscapeItemScale = 1.0f;

	[SerializeField]
		private float m_PortraitItemScale = 1.0f;

	[SerializeField]
		private EX2D_ScrollView_Parameter m_LandscapeParam = null;

	[SerializeField]
		private EX2D_ScrollView_Parameter m_PortraitParam = null;

	protected override void OnChangedOrientation(OrientationManager.Orientation o) 
	{
		if (o == OrientationManager.Orientation.LANDSCAPE) {
			// LineNum
			if (m_LandscapeLine > 0 && EnableHelperChange) {
				Helper.SetLineNum(m_LandscapeLine);
			}
			// FreezePosition
			if (m_IsFreezeLandscape && ScrollView.LocatorTransform != null) {
				ScrollView.LocatorTransform.localPosition = m_FreezePosLandscape;
			}
			// FreezeFlagSetting
			ScrollView.collider.enabled = !m_IsFreezeLandscape;
			// Scale
			if (ScrollView.LocatorTransform != null) {
				ScrollView.LocatorTransform.localScale = new Vector3(m_LandscapeItemScale, m_LandscapeItemScale, 1.0f);
			}
			// The content scale is set even when there is no locator transform.
			ScrollView.ScrollViewContentScale = m_LandscapeItemScale;
		} else {
			// LineNum
			if (m_PortraitLine > 0 && EnableHelperChange) {
				Helper.SetLineNum(m_PortraitLine);
			}
			if (m_IsFreezePortrait && ScrollView.LocatorTransform != null) {
				ScrollView.LocatorTransform.localPosition = m_FreezePosPortrait;
			}
			// FreezeFlagSetting
			ScrollView.collider.enabled = !m_IsFreezePortrait;

			// Scale
			if (ScrollView.LocatorTransform != null) {
				ScrollView.LocatorTransform.localScale = new Vector3(m_PortraitItemScale, m_PortraitItemScale, 1.0f);
			}
			ScrollView.ScrollViewContentScale = m_PortraitItemScale;
		}

		// Sizeing
		base.OnChangedOrientation(o);
	}

	protected override void SetSize(Vector2 size) {
		ScrollView.ScrollViewSize = size;

		// With helper changes off, only the raw size is stored and no layout refresh follows.
		if (!EnableHelperChange) {
			return ;
		}

		// LineNum, Orientation is Setting. perhaps not update lineNum
		if ((m_CurrentOrientation == OrientationManager.Orientation.LANDSCAPE && m_LandscapeLine <= 0) || 
		    (m_CurrentOrientation == OrientationManager.Orientation.PORTRAIT && m_PortraitLine <= 0)) {
			// Reached only when the current orientation has no positive fixed line count, so a
			// count set by OnChangedOrientation is not recomputed here.
			Helper.UpdateLineNum();
		}

		// The steps run in this order: start position first, then the items are placed, then the
		// clipper, content size and collider are updated.
		Helper.UpdateStartPosition();
		Helper.RepositionItems();
		Helper.UpdateClipper(false); // don't Invalidate
		Helper.UpdateScrollContentSize(0.0f, 0.0f);
		Helper.UpdateColliderSize();
	}
}
