using UnityEngine;

/// <summary>
/// Moves the object by the current orientation's offset, taking back the offset applied before, so
/// each change, enable or Reposition leaves it at that orientation's offset.
/// </summary>
public class PositionOffsetOrientationHandler : OrientationHandler {
	[SerializeField]
	private Vector3 landscapeOffset;
	[SerializeField]
	private Vector3 portraitOffset;

	private Vector3 appliedOffset;

	protected override void OnChangedOrientation( OrientationManager.Orientation o )
	{
		m_CurrentOrientation = o;
		transform.localPosition += offset - appliedOffset;
		appliedOffset = offset;
	}

	private Vector3 offset
	{
		get
		{
			return (m_CurrentOrientation == OrientationManager.Orientation.LANDSCAPE) ? landscapeOffset : portraitOffset;
		}
	}
}
