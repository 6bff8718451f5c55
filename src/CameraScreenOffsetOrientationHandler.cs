/*
 * Shifts a camera's projection by a per-orientation offset. The projection is rebuilt from the
 * default each time, so offsets do not pile up across changes.
 */
using UnityEngine;

public class CameraScreenOffsetOrientationHandler : OrientationHandler {
	
	[SerializeField] private Camera       targetCamera;
	[SerializeField] private Vector2      landscapeOffset = Vector2.zero;
	[SerializeField] private Vector2      portraitOffset  = Vector2.zero;
	
	protected override void OnChangedOrientation( OrientationManager.Orientation o ) {
		// カメラの行列をリセットし、オフセットを行列に加える
        targetCamera.ResetProjectionMatrix();
		// Orientations other than these two cases keep the plain projection from the reset.
		switch ( o ) {
			case OrientationManager.Orientation.LANDSCAPE:
				 // The translation is multiplied on the left, so it moves the projected result
				 // rather than the world.
				 targetCamera.projectionMatrix = Matrix4x4.TRS( landscapeOffset, Quaternion.identity, Vector3.one) * targetCamera.projectionMatrix;
				break;
			case OrientationManager.Orientation.PORTRAIT:
				targetCamera.projectionMatrix = Matrix4x4.TRS( portraitOffset, Quaternion.identity, Vector3.one) * targetCamera.projectionMatrix;
				break;
		}
	}
	
}
