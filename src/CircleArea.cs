using UnityEngine;

/// <summary>
/// A circle of Radius around its object.
/// </summary>
public class CircleArea : AreaBase
{
    public float Radius = 1f;

    public static CircleArea Create()
    {
        return new GameObject("CircleArea").AddComponent<CircleArea>();
    }

    public override bool Intersects(Sphere sphere)
    {
        return LocalGroundPoint(sphere.center).magnitude <= Radius + sphere.radius;
    }
}
