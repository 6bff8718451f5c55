/*
 * Sets the camera's orthographic size to one fixed value in landscape and to another for every
 * other orientation.
 */
using UnityEngine;

public class CameraOrientationHandler : OrientationHandler
{
	[SerializeField]
	private Camera m_Camera;
	
	protected override void OnChangedOrientation( OrientationManager.Orientation o ) {
		if( o == OrientationManager.Orientation.LANDSCAPE ) {
			m_Camera.orthographicSize = 400f;
		}
		else {
			m_Camera.orthographicSize = 225f;
		}
	}
}
