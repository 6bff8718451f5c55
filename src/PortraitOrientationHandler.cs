/*
 * Does nothing itself, but passes orientation changes on to child handlers only while the stored
 * orientation is portrait.
 */
using UnityEngine;

public class PortraitOrientationHandler : OrientationHandler {

	protected override void OnChangedOrientation( OrientationManager.Orientation o ) {
	}

	protected override bool shouldInvokeChildrenEvent {
		get {
			return m_CurrentOrientation == OrientationManager.Orientation.PORTRAIT;
		}
	}
}
