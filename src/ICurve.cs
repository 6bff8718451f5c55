/*
 * A curve contract mapping a float parameter t to a Vector3 point.
 */
using UnityEngine;

public interface ICurve
{
    Vector3 Evaluate( float t );
}
