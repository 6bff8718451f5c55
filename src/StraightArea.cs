using UnityEngine;

/// <summary>
/// A straight band of Width going forward from its object; flowLength long unless isFixLength,
/// where the length is the object's own z scale.
/// </summary>
public class StraightArea : AreaBase
{
    public float Width = 1f;

    public float flowLength = 1f;

    public bool isFixLength = true;

    public override bool Intersects(Sphere sphere)
    {
        float length = isFixLength ? transform.lossyScale.z : flowLength;
        Vector3 local = LocalGroundPoint(sphere.center);
        return local.z >= -sphere.radius && local.z <= length + sphere.radius && Mathf.Abs(local.x) <= Width * 0.5f + sphere.radius;
    }
}
