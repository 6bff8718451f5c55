using UnityEngine;

/// <summary>
/// While enabled, turns its character toward the nearest opponent, speeding up its turn the longer
/// it keeps turning; ResetVelocity starts the turn again from rest.
/// </summary>
public class PlayerSeeker : MonoBehaviour
{
    private const float ACCELERATION = 90f;
    private const float MAX_ANGULAR_SPEED = 180f;

    private CharacterBase _owner;
    private float _angularSpeed;

    public void ResetVelocity()
    {
        _angularSpeed = 0f;
    }

    private void Awake()
    {
        _owner = GetComponent<CharacterBase>();
    }

    private void Update()
    {
        var target = _owner.NearestOpponent();
        if (target == null) return;
        Vector3 dir = _owner.DirectionForTarget(target);
        if (dir == Vector3.zero) return;
        _angularSpeed = Mathf.Min(_angularSpeed + ACCELERATION * Time.deltaTime, MAX_ANGULAR_SPEED);
        _owner.CacheTrans.rotation = Quaternion.RotateTowards(_owner.CacheTrans.rotation, Quaternion.LookRotation(dir), _angularSpeed * Time.deltaTime);
    }
}
