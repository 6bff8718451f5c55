/*
 * Clamps a scale taken as the screen's height-to-width ratio divided by the base's height-to-width
 * ratio, which is the inverse of the parent's width-based ratio.
 */
using UnityEngine;

public class ResolutionInverseScaleOrientationHandler : ResolutionScaleOrientationHandler {

	public override float GetScale( Vector2 baseScreen, float min, float max )
	{
		float scale = 1.0f;

		scale = (float)Screen.height / (float)Screen.width / ( baseScreen.y / baseScreen.x );

		if( scale < min )
			scale = min;
		else if( scale > max )
			scale = max;

		return scale;
	}
}
