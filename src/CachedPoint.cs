using UnityEngine;

/// <summary>
/// A point that follows a transform, read in world space.
/// </summary>
public class CachedPoint
{
    private readonly Transform _transform;

    public CachedPoint(Transform transform)
    {
        _transform = transform;
    }

    public Vector3 worldPosition { get { return _transform.position; } }
}
