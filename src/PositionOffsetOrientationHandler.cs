using UnityEngine;

/// <summary>
/// Adds to the current position instead of setting it, so every change, enable or Reposition moves
/// it again.
/// </summary>
public class PositionOffsetOrientationHandler : OrientationHandler {
	[SerializeField]
	private Vector3 landscapeOffset;
	[SerializeField]
	private Vector3 portraitOffset;

	protected override void OnChangedOrientation( OrientationManager.Orientation o )
	{
		transform.localPosition += offset;
	}

	private Vector3 offset
	{
		get
		{
			return (m_CurrentOrientation == OrientationManager.Orientation.LANDSCAPE) ? landscapeOffset : portraitOffset;
		}
	}
}
