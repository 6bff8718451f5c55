/*
 * Applies a size as the object's x and y local scale and keeps z at 1.
 */
using UnityEngine;

public class QuadOrientationHandler : SizeAndPositionOrientationHandler
{
	protected override void SetSize( Vector2 size )
	{
		transform.localScale = new Vector3( size.x, size.y, 1.0f );
	}
}
