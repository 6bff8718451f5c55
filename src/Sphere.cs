using UnityEngine;

/// <summary>
/// A sphere in world space, used for hit and placement tests.
/// </summary>
public struct Sphere
{
    public Vector3 center;
    public float radius;

    public Sphere(Vector3 center, float radius)
    {
        this.center = center;
        this.radius = radius;
    }

    public bool Contains(Vector3 point)
    {
        return (point - center).sqrMagnitude <= radius * radius;
    }

    public bool Intersects(Sphere other)
    {
        float r = radius + other.radius;
        return (center - other.center).sqrMagnitude <= r * r;
    }
}
