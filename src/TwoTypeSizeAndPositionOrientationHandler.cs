/*
 * Adds Main and Second per-orientation sizes to the two-type position handler. After positioning,
 * it picks the size for the current type and orientation and converts it through
 * OrientationManager unless worldSize is set. It then passes the result to the subclass's SetSize.
 */
using System;
using UnityEngine;

public abstract class TwoTypeSizeAndPositionOrientationHandler : TwoTypePositionOrientationHandler {
	/// <summary>
	/// Like the position properties, reads and writes follow currentType, so switching type also
	/// switches the size used.
	/// </summary>
	Vector2 landscapeSize {
		get {
			if (currentType == Type.Main) {
				return m_MainLandscapeSize;
			}
			return m_SecondLandscapeSize;
		}
		set {
			if (currentType == Type.Main) {
				m_MainLandscapeSize = value;
			} else {
				m_SecondLandscapeSize = value;
			}
		}
	}

	Vector2 portraitSize {
		get {
			if (currentType == Type.Main) {
				return m_MainPortraitSize;
			}
			return m_SecondPortraitSize;
		}
		set {
			if (currentType == Type.Main) {
				m_MainPortraitSize = value;
			} else {
				m_SecondPortraitSize = value;
			}
		}
	}


	[SerializeField]
    private bool worldSize = false;

	[SerializeField]
    private Vector2 m_MainLandscapeSize = Vector2.zero;

	[SerializeField]
    private Vector2 m_SecondLandscapeSize = Vector2.zero;

	[SerializeField]
    private Vector2 m_MainPortraitSize = Vector2.zero;

	[SerializeField]
    private Vector2 m_SecondPortraitSize = Vector2.zero;

	abstract protected void SetSize(Vector2 size);

	protected override void OnChangedOrientation (OrientationManager.Orientation o) {
		// Positioning runs before sizing.
		base.OnChangedOrientation (o);

		Vector2 size = Vector2.zero;
		// With worldSize set, the stored size is used as it is.
		if (worldSize) {
			if (o == OrientationManager.Orientation.LANDSCAPE) {
				size = landscapeSize;
			} else {
				size = portraitSize;
			}
		} else {
			if (o == OrientationManager.Orientation.LANDSCAPE) {
				size = OrientationManager.CalcSizeForLandscape(landscapeSize);
			} else {
				size = OrientationManager.CalcSizeForPortrait(portraitSize);
			}
		}
		SetSize (size);
	}
}
