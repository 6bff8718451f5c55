/*
 * Pulsing variant of a trajectory marker whose alpha and scale follow a clamped sine each frame.
 */
using System;
using UnityEngine;


public class TrajectoryImpactPoint : TrajectoryPoint
{
	protected override void Evaluate()
	{
		if( point != null ) {
			// With speed 1 the alpha peaks every second and never drops below minSize. baseTime
			// offsets the phase, and this override skips the base billboard logic.
			float alpha = Mathf.Clamp( Mathf.Abs( Mathf.Sin( (float)Math.PI * (this.baseTime + Time.time) * speed ) ), minSize, 1f );
			point.color = new Color( pointColor.r, pointColor.g, pointColor.b, alpha );
			point.transform.localScale = Vector3.one*alpha;
			point.Commit();
		}
	}
}
