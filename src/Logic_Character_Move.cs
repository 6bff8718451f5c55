using UnityEngine;

/// <summary>
/// A character's run after a shot or a charge: it goes along MoveDir at CurrentSpeed until it has
/// covered TargetDistance, one step each physics update.
/// </summary>
public class Logic_Character_Move : Logic_Character_Base
{
    private bool _moving;
    private float _movedDistance;
    private Vector3? _previousPosition;

    public Vector3 MoveDir { get; set; }

    public float CurrentSpeed { get; set; }

    public float TargetDistance { get; set; }

    /// <summary>Where the current run started.</summary>
    public Vector3 InitialPosition { get; private set; }

    /// <summary>Where the character stood before the last step, or where it stands now.</summary>
    public Vector3 PreviousOrCurrentPosition
    {
        get { return _previousPosition ?? Owner.CacheTrans.position; }
    }

    public override void Init(CharacterParameter chara)
    {
        MoveDir = Owner.CacheTrans.forward;
    }

    public void StartMove(float speed, float distance)
    {
        InitialPosition = Owner.CacheTrans.position;
        _previousPosition = null;
        CurrentSpeed = speed;
        TargetDistance = distance;
        _movedDistance = 0f;
        _moving = distance > 0f && speed > 0f;
    }

    /// <summary>Holds the run: the steps stop while something else drives the character.</summary>
    public void StoreMove()
    {
        _moving = false;
    }

    /// <summary>One step of the run; false once the distance is covered (or nothing runs).</summary>
    public bool UpdateMove()
    {
        if (!_moving)
        {
            return false;
        }
        Vector3 position = Owner.CacheTrans.position;
        _previousPosition = position;
        float step = CurrentSpeed * Time.fixedDeltaTime;
        if (_movedDistance + step >= TargetDistance)
        {
            step = TargetDistance - _movedDistance;
            _moving = false;
        }
        _movedDistance += step;
        Vector3 dir = MoveDir;
        dir.y = 0f;
        Owner.CacheTrans.position = position + dir.normalized * step;
        return _moving;
    }
}
