using UnityEngine;

/// <summary>
/// A fan in front of its object: within Radius and within half of CentralAngle (degrees) of its
/// forward direction.
/// </summary>
public class FanArea : AreaBase
{
    public float Radius = 1f;

    public float CentralAngle = 90f;

    public override bool Intersects(Sphere sphere)
    {
        Vector3 local = LocalGroundPoint(sphere.center);
        if (local.magnitude > Radius + sphere.radius) return false;
        if (local.magnitude <= sphere.radius) return true;
        return Vector3.Angle(Vector3.forward, local) <= CentralAngle * 0.5f + Mathf.Asin(Mathf.Min(sphere.radius / local.magnitude, 1f)) * Mathf.Rad2Deg;
    }
}
