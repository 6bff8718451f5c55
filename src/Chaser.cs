/*
 * Moves and turns the object toward a target each frame, interpolating by Chase so that 1 snaps
 * and smaller values ease in. Awake caches the transform, so UpdatePosition, and ChangeTarget
 * which calls it, need Awake to have run.
 */
using UnityEngine;

public class Chaser : MonoBehaviour
{
    /// <summary>
    /// The target whose position and/or rotation it is following.
    /// </summary>
    public Transform Target;
    public ChaserTransformType PositionType;
    public ChaserTransformType RotationType;
    /// <summary>
    /// Multiply the ratio of the distance between the current position and target per frame.
    /// </summary>
    public float Chase = 1;
    public Vector3 Position;
    public Vector3 Rotation;

    private Transform _cachedTransform;

    public void UpdatePosition()
    {
        if (!Target)
        {
            return;
        }

        switch (PositionType)
        {
            case ChaserTransformType.Local:
                // Local places the object at Position offset in the target's rotated frame; World
                // treats Position as an absolute point and ignores the target's position. With
                // Chase 0.5 a gap of 10 becomes 5, then 2.5.
                _cachedTransform.position = Vector3.Lerp(_cachedTransform.position, Target.position + Target.rotation * Position, Chase);
                break;
            case ChaserTransformType.World:
                _cachedTransform.position = Vector3.Lerp(_cachedTransform.position, Position, Chase);
                break;
        }

        // Rotation holds Euler angles in degrees.
        var targetRotation = Quaternion.Euler(Rotation.x, Rotation.y, Rotation.z);
        switch (RotationType)
        {
            case ChaserTransformType.Local:
                _cachedTransform.rotation = Quaternion.Slerp(_cachedTransform.rotation, Target.rotation * targetRotation, Chase);
                break;
            case ChaserTransformType.World:
                _cachedTransform.rotation = Quaternion.Slerp(_cachedTransform.rotation, targetRotation, Chase);
                break;
        }
    }

    public void ChangeTarget(Transform target)
    {
        Target = target;
        UpdatePosition();
    }

    void Awake()
    {
        _cachedTransform = transform;
    }

    void Update()
    {
        UpdatePosition();
    }
}
