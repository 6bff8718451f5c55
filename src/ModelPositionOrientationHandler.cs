/*
 * Moves this object to a serialized position for landscape or portrait, in local or world space as
 * isLocal selects.
 */
using UnityEngine;

public class ModelPositionOrientationHandler : OrientationHandler
{
	[SerializeField]
	private bool isLocal = true;
	[SerializeField]
	private Vector3 landscapePosition = Vector3.zero;
	[SerializeField]
	private Vector3 portraitPosition  = Vector3.zero;

	protected override void OnChangedOrientation( OrientationManager.Orientation o )
	{
		// Only LANDSCAPE and PORTRAIT move the object; UNKNOWN leaves it where it is.
		switch( o )
		{
		case OrientationManager.Orientation.LANDSCAPE:
			SetPosition( landscapePosition );
			break;
		case OrientationManager.Orientation.PORTRAIT:
			SetPosition( portraitPosition );
			break;
		}
	}

	private void SetPosition( Vector3 position )
	{
		if( isLocal )
		{
			transform.localPosition = position;
		}
		else
		{
			transform.position = position;
		}
	}
}
