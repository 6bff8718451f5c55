/*
 * Adds a per-orientation size to the position handler. After the base class runs, it picks the
 * landscape or portrait size and converts it through OrientationManager unless worldSize is set.
 * It then passes the result to the subclass's SetSize.
 */
using UnityEngine;

public abstract class SizeAndPositionOrientationHandler : PositionOrientationHandler {
	public Vector2 LandscapeSize {
		get {
			return m_LandscapeSize;
		}
		set {
			m_LandscapeSize = value;
		}
	}

	public Vector2 PortraitSize {
		get {
			return m_PortraitSize;
		}
		set {
			m_PortraitSize = value;
		}
	}

	public bool worldSize = false;

	[SerializeField] Vector2 m_LandscapeSize = Vector2.zero;
	[SerializeField] Vector2 m_PortraitSize = Vector2.zero;

	abstract protected void SetSize(Vector2 size);

	protected override void OnChangedOrientation (OrientationManager.Orientation o) {
		// The base class runs first, so a subclass is positioned before it is sized.
		base.OnChangedOrientation (o);

		Vector2 size = Vector2.zero;
		// With worldSize set, the stored values are used unchanged.
		if (worldSize) {
			if (o == OrientationManager.Orientation.LANDSCAPE) {
				size = m_LandscapeSize;
			} else {
				size = m_PortraitSize;
			}
		} else {
			if (o == OrientationManager.Orientation.LANDSCAPE) {
				size = OrientationManager.CalcSizeForLandscape(m_LandscapeSize);
			} else {
				size = OrientationManager.CalcSizeForPortrait(m_PortraitSize);
			}
		}
		SetSize (size);
	}
}
