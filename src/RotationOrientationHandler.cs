/*
 * Sets this object's local rotation to a serialized quaternion for landscape and to another for
 * every other orientation.
 */
using UnityEngine;

public class RotationOrientationHandler : OrientationHandler {

	[SerializeField]
	private Quaternion	m_LandscapeRotation;
	[SerializeField]
	private Quaternion	m_PortraitRotation;

	protected override void OnChangedOrientation( OrientationManager.Orientation o ) {
		if( o == OrientationManager.Orientation.LANDSCAPE ) {
			transform.localRotation = m_LandscapeRotation;
		}
		else {
			transform.localRotation = m_PortraitRotation;
		}
	}

	/// <summary>
	/// The setters only store the value; the rotation changes at the next orientation change or
	/// Reposition.
	/// </summary>
	public Quaternion landscapeRotation {
		get { return m_LandscapeRotation; }
		set { m_LandscapeRotation = value; }
	}

	public Quaternion portraitRotation {
		get { return m_PortraitRotation; }
		set { m_PortraitRotation = value; }
	}
}
