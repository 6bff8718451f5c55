/*
 * Moves the Dryard toward TargetPoint. It first rotates to face the point over 0.3 s, then starts
 * a move at MoveSpeed over the straight distance, which FixedUpdate advances each physics step.
 * Every ending of the move hands off to DryardAttackOperation. Hitting an opponent attacks that
 * opponent. Any other collision knocks the Dryard back, then attacks the nearest opponent.
 * Finishing the move or passing 15 s also attacks the nearest opponent.
 */
using UnityEngine;
using System.Linq;

public class DryardMoveState : StateWithSession, IKnockBackObserver, IComponentInterface
{
    private const float timeouttime = 15f;

    public float MoveSpeed = 17f;

    Vector3? _targetPoint;
    bool _moving;
    float timer = 0f;

    public new Dryard Owner {
        get { return (Dryard)base.Owner; }
    }

    public Vector3? TargetPoint {
        get {
            return _targetPoint;
        }
        set {
            _targetPoint = value;
        }
    }

    protected void Attack (CharacterBase target)
    {
        var op = new DryardAttackOperation { AttackTarget = target };
        Owner.Operator.ExecuteOperations (op);
    }

    public override void OnEnter ()
    {
        base.OnEnter ();

        timer = 0f;
        Owner.CollisionDetector.ClearCache ();
        // Without a target point, it warns and ends the turn with a default state change.
        if (!_targetPoint.HasValue) {
            Debug.LogWarning ("DryardMoveState has no target point!", this);
            Owner.Operator.ExecuteOperations (
                new CharacterStateOperation (),
                new FinishTurnOperation ()
            );
            return;
        }

        StartMovingToPoint (_targetPoint.Value);

        Owner.CollisionDetector.ClearCache ();
        // The mask combines the StageObject and Wall layer bits.
        var layerMask = 1 << Layers.GetLayer ("StageObject") | 1 << Layers.GetLayer ("Wall");
        foreach (var obj in StageObjectUtils.GameObjectsIntersectsWith (Owner.GetSphere (), layerMask)) {
            if (obj == Owner.gameObject) {
                continue;
            }
            var stageObject = obj.GetComponent<StageObjectBase> ();
            // Opponent stage objects are skipped, so only the Dryard's own side and non-stage
            // objects such as walls are marked as touched.
            if (stageObject && stageObject.PlayerType != Owner.PlayerType) {
                continue;
            }
            Owner.CollisionDetector.MarkObjectAsTouched (obj.gameObject);
        }
    }

    public override void OnExit ()
    {
        _targetPoint = null;
        _moving = false;
        Owner.CollisionDetector.ClearCache ();
        base.OnExit ();
        Owner.Animation.StopMove ();
    }

    public void OnCharacterCollisionEnter (CharacterCollisionInfo collisionInfo)
    {
        // The body is stopped and frozen before deciding how to react.
        _moving = false;
        Owner.StopRigidbody ();
        Owner.FreezeRigidbody ();

        var character = Owner.CollisionDetector.LastHitCharacter;

        if (character && character.PlayerType != Owner.PlayerType)
        {
            Owner.CacheTrans.LookAt(character.CacheTrans);
            Attack(character);
        }
        else
        {
            
            // The knock-back follows the first contact's normal, using values 1 and 0.4.
            var corotine = StageObjectUtils.StartKnockBack(Owner,
                collisionInfo.Contacts.First().normal, 1f, 0.4f);
            
            InvokeAfterCoroutineWithinSession (corotine, () => {
                Owner.Operator.ExecuteOperations (
                    new DryardAttackOperation{ AttackTarget = StageObjectUtils.NearestOpponent (Owner) }
                );
            });
        }
    }

    void FixedUpdate ()
    {
        timer += Time.deltaTime;
        // Once the timer passes 15 s, an attack on the nearest opponent is issued.
        if (timer >= timeouttime) {
			Owner.Operator.ExecuteOperations (
                new DryardAttackOperation{ AttackTarget = StageObjectUtils.NearestOpponent (Owner) }
            );
        }
        // When UpdateMove returns false, the move is over. _moving is cleared first so the attack
        // is issued once.
        if (_moving && !Owner.Move.UpdateMove ()) {
            _moving = false;
            Owner.Operator.ExecuteOperations (
                new DryardAttackOperation{ AttackTarget = StageObjectUtils.NearestOpponent (Owner) }
            );
        }
    }

    void StartMovingToPoint (Vector3 point)
    {
        // The distance is measured after the turn finishes, from the position at that moment, so
        // the move covers the remaining gap.
        var coroutine = Owner.RotateTo (Quaternion.LookRotation (point - Owner.CacheTrans.position), 0.3f);

        InvokeAfterCoroutineWithinSession (coroutine, () => {
            var distance = (point - Owner.CacheTrans.position).magnitude;
            Owner.Move.StartMove (MoveSpeed, distance);
            _moving = true;
        });
    }
}
