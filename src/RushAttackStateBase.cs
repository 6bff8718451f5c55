/*
 * Drives a monster's rush skill as a coroutine state. SetTargetPoint must be called before the
 * state is entered, and OnExit clears the point again. Run sphere-casts along the owner's ray and
 * finds the nearest wall. It collects the living friendly characters in front of that wall, sorted
 * by distance. It then dashes to the target point, damaging each character as the owner reaches
 * it. If the owner ends overlapping a stage object, it moves to the nearest free grid point. It
 * then turns to face between the two farthest field corners and finishes the turn. Subclasses add
 * sound, effects and damage through the empty virtual hooks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class RushAttackStateBase : State_Monster_SkillAttack
{
    /// <summary>
    /// Only the first dash speed is virtual; the second move and the turn timing are fixed for
    /// every subclass.
    /// </summary>
    protected virtual float MOVE_SPEED
    {
        get
        {
            return 40f;
        }
    }
    protected float ROTATION_TIME
    {
        get
        {
            return 0.3f;
        }
    }
    protected float SECOND_MOVE_SPEED
    {
        get
        {
            return 10f;
        }
    }
    protected float RADIUS_MARGIN
    {
        get
        {
            return 0.25f;
        }
    }
    /// <summary>
    /// Run multiplies the owner radius by this to get the reach at which a character counts as hit;
    /// radius 1 gives a reach of 2.
    /// </summary>
    protected float RADIUS_RATE
    {
        get
        {
            return 2f;
        }
    }

    /// <summary>
    /// Filled once in Awake and read at the end of each Run; if it is null, Run falls back to a
    /// random facing.
    /// </summary>
    private Transform[] _fieldCorners;

    /// <summary>
    /// Rewritten on each successful turn in Run, from the two corners farthest from the owner.
    /// </summary>
    private Vector3 _leftCorner;
    private Vector3 _rightCorner;

    /// <summary>
    /// The target point.
    /// スキル実行中に設定する
    /// </summary>
    private Vector3? _targetPoint = null;
    /// <summary>
    /// OnExit resets this to null, so each entry into the state needs a fresh SetTargetPoint.
    /// </summary>
    protected Vector3? TargetPoint
    {
        get
        {
            return _targetPoint;
        }
        set
        {
            _targetPoint = value;
        }
    }

    new public Monster Owner
    {
        get
        {
            return base.Owner;
        }
    }

    /// <summary>
    /// Lies to the owner's left by its radius plus RADIUS_MARGIN; a radius of 1 puts it 1.25 units
    /// left of centre.
    /// </summary>
    protected Vector3 LeftLimitVectorOrigin
    {
        get
        {
            return Owner.CacheTrans.position + -Owner.CacheTrans.right * (Owner.Radius + RADIUS_MARGIN);
        }
    }
    protected Vector3 RightLimitVectorOrigin
    {
        get
        {
            return Owner.CacheTrans.position + Owner.CacheTrans.right * (Owner.Radius + RADIUS_MARGIN);
        }
    }

    public override void OnEnter()
    {
        // Without a target the state still returns to WAIT and ends the turn, so the turn does not
        // stall.
        if (!TargetPoint.HasValue)
        {
            Debug.LogWarning("ChargeAttackState OnEnter has no target point!", this);
            Owner.State.Change(Logic_Character_State.STATE.WAIT, true);
            Owner.Operator.ExecuteOperations(new FinishTurnOperation());
            return;
        }

        MainLogic();

        Owner.CameraController.StartDolly();
    }

    public override void OnExit()
    {
        // Drops the characters that Run added with AddTarget, and stops the dolly started in
        // OnEnter.
        Owner.CameraController.ClearTargets();
        Owner.CameraController.StopDolly();

        TargetPoint = null;
    }

    void Start()
    {

    }

    public override void MainLogic()
    {
        this.StartCoroutine(Run());
    }

    void Awake()
    {
        _fieldCorners = AIUtil.FindFieldCorners();
    }

    /// <summary>
    /// Sets the target point.
    /// Operatorがターン中にAIStateを取得したらすぐ設定する
    /// </summary>
    /// <param name="targetPoint">Target point.</param>
    public void SetTargetPoint(Vector3 targetPoint)
    {
        this.TargetPoint = targetPoint;
    }

    /// <summary>
    /// Empty hooks that subclasses override; Run calls BeginRun and EndRun around each move,
    /// including the second one.
    /// </summary>
    protected virtual void AttackSE() { }

    protected virtual void BeginRun() { }

    protected virtual void EndRun() { }

    protected virtual void CollideEffect() { }

    IEnumerator Run()
    {
        AttackSE();

        var ownerPos = Owner.CacheTrans.position;

        // RayHit判定は遠くのWallに対しても行うので
        //ターゲットポジションが遠いWallよりも是Ownerに近くなるなる場合は
        //実際と異なるHitになる
        //sphereCashではWallのColliderに重なったら
        //その重なっている地点を一つのRayHit地点として返すと思う
        //通常のRayCastだと非常に遠い場所からでしか衝突判定しないので
        //挙動が少し異なる。近場のWallをよきしてくれるはずだが念の為注意
        var ray = Owner.GetRay();
        var hits = Physics.SphereCastAll(ray, Owner.Radius); // Gizmo Rayにもちゃんと描画されるよ
        var wallHits = hits.Select(hit => new { hit, go = hit.collider.gameObject })
                           .Where(a => a.go.layer == Layers.GetLayer("Wall"))
                           .Select(a => a.hit);

        // With no wall hit, MaxValue keeps the wall check below from dropping any character.
        float wallDistance = float.MaxValue;
        if (0 < wallHits.Count())
        {
            // Distance is the projection of the hit point onto the ray direction, not
            // straight-line distance; the minimum is the nearest wall along the path.
            wallDistance = wallHits.Select(wallHit => new { wallHit, hitFromOwner = wallHit.point - ownerPos })
                               .Select(a => new { a, distance = Vector3.Dot(ray.direction, a.hitFromOwner) })
                               .Min(a => a.distance);
        }
        else
        {
            Debug.LogError("wallHit not found. Owner = " + Owner.name);
        }

        // A character is kept if its near edge is not past the wall; with the wall at 10, a
        // character at 10.5 with radius 1 gives 9.5 and stays.
        var hitToCharaList = hits.Select(hit => new { hit, chara = hit.collider.GetComponent<CharacterBase>() })
                                 .Where(a => a.chara)
                                 .Where(a => a.chara != Owner)
                                 .Where(a => a.chara.PlayerType == PLAYER_TYPE.FRIEND)
                                 .Where(a => !a.chara.Status.IsDie)
                                 .Where(a => !a.chara.Status.IsEatenByMonster)
                                 .Select(a => new { a, charaFromOwner = a.chara.CacheTrans.position - ownerPos })
                                 .Select(a => new { a, distance = Vector3.Dot(ray.direction, a.charaFromOwner) })
                                 .Where(a => wallDistance >= a.distance - a.a.a.chara.Radius)
                                 .Select(a => new { a.a.a.chara, a.distance }).ToList();
        // The comparator never returns 0, so the order of equal distances is not fixed.
        hitToCharaList.Sort((a, b) =>
                            {
                                return a.distance < b.distance ? -1 : 1;
                            });
        var hitToCharaArray = hitToCharaList.ToArray();

        BeginRun();

        Vector3 touchPoint = this._targetPoint.Value;
        float moveTime;
        float moveDistance;
        // The out values give the dash length and duration; the loop below runs for moveTime
        // seconds.
        Owner.MoveTo(touchPoint, MOVE_SPEED, out moveDistance, out moveTime);

        float radius = Owner.Radius;
        float range = radius * RADIUS_RATE;

        var startTime = Time.time;
        while (Time.time - startTime < moveTime)
        {
            var movedDistance = (Owner.CacheTrans.position - ownerPos).magnitude;

            // A character is hit once the owner has moved within reach of it. It is also hit when
            // it lies within reach of the end of the dash and the owner has moved that far. With
            // reach 2, a character at 6 is hit once movedDistance reaches 4. Characters not
            // reached before moveTime runs out take no damage.
            var hitChara = hitToCharaArray.FirstOrDefault(c => (movedDistance + range) >= c.distance || ((c.distance >= (moveDistance - range)) && movedDistance >= (moveDistance - range)));
            if (hitChara != null)
            {
                Owner.CameraController.AddTarget(hitChara.chara);
                DealDamage(hitChara.chara);
                Owner.Sound.CollideSE();

                // The array is sorted ascending, so whenever any entry matches, the first one does
                // too; Skip(1) removes the one just hit. At most one character is hit per frame.
                hitToCharaArray = hitToCharaArray.Skip(1).ToArray();
            }

            yield return null;
        }

        EndRun();

        CollideEffect();
        Owner.Sound.CollideSE();

        // Only an overlap with another stage object after the dash triggers the second move.
        var stageObjHit = StageObjectUtils.StageObjectsIntersectsWith(Owner.GetSphere())
                                       .Where(obj => obj != Owner);
        if (stageObjHit.Any())
        {
            BeginRun();

            // Candidate points are on a grid of spacing 1 where a sphere of the owner's radius
            // fits; the one nearest touchPoint wins.
            var movablePoints = AIUtil.GridPointsSpherePlacable(Singleton<Stage>.I, 1f, Owner.Radius);
            var sortedPoints = movablePoints.Select(point => new { point, sqrDistance = (point - touchPoint).sqrMagnitude })
                                            .OrderBy(a => a.sqrDistance)
                                            .Select(a => a.point);
            var secondTargetPoint = sortedPoints.FirstOrDefault();

            yield return Owner.LookAtPoint(secondTargetPoint, ROTATION_TIME);
            yield return Owner.MoveTo(secondTargetPoint, SECOND_MOVE_SPEED);

            EndRun();
        }

        var goalTurnSuccess = false;
        if (_fieldCorners != null)
        {
            var fieldCornersTurn = _fieldCorners.Select(corner => new { corner, fromOwner = corner.position - Owner.CacheTrans.position })
                                                .Select(a => new { corner = a.corner.position, a.fromOwner }).ToList();
            // Sorts by descending squared distance, so the farthest corners come first.
            fieldCornersTurn.Sort((a, b) =>
                                {
                                    var diff = a.fromOwner.sqrMagnitude - b.fromOwner.sqrMagnitude;
                                    return diff * -1f < 0f ? -1 : 1;
                                });
            var maxCount = 2 >= fieldCornersTurn.Count ? fieldCornersTurn.Count : 2;
            var fieldCornersTurnList = fieldCornersTurn.Take(maxCount).ToArray();
            if (2 <= fieldCornersTurnList.Count())
            {
                // A positive y in the cross product means the half-way direction lies clockwise of
                // the first corner, seen from above. In that case the first corner is on the left;
                // otherwise the two are swapped.
                var slerp = Vector3.Slerp(fieldCornersTurnList[0].fromOwner.normalized, fieldCornersTurnList[1].fromOwner.normalized, 0.5f);
                var crossY = Vector3.Cross(fieldCornersTurnList[0].fromOwner, slerp);
                var isLeft = Vector3.Dot(crossY, Vector3.up) >= 0f;
                if (!isLeft)
                {
                    var tempCornerTurn = fieldCornersTurnList[0];
                    fieldCornersTurnList[0] = fieldCornersTurnList[1];
                    fieldCornersTurnList[1] = tempCornerTurn;
                }

                this._leftCorner = fieldCornersTurnList[0].corner;
                this._rightCorner = fieldCornersTurnList[1].corner;

                // The two limit vectors start from points beside the owner's flanks. The random
                // Slerp between them picks a facing inside the wedge the corners span.
                var leftLimitVector = (this._leftCorner - LeftLimitVectorOrigin).normalized;
                var rightLimitVector = (this._rightCorner - RightLimitVectorOrigin).normalized;

                var turnForward = Vector3.Slerp(leftLimitVector, rightLimitVector, Random.value);

                var endRotation = Quaternion.LookRotation(turnForward);

                yield return Owner.RotateTo(endRotation, ROTATION_TIME);

                goalTurnSuccess = true;
            }
        }

        if (!goalTurnSuccess)
        {
            Debug.LogError("Supposed turn logic failed. Wall lack FieldCorners. Owner = " + Owner.name);

            // Fallback when fewer than two corners exist: a random yaw from 0 to 360 degrees.
            var endRotation = Quaternion.Euler(0f, 360f * Random.value, 0f);

            yield return Owner.RotateTo(endRotation, ROTATION_TIME);
        }

        // Same ending as the early exit in OnEnter.
        Owner.State.Change(Logic_Character_State.STATE.WAIT, true);
        Owner.Operator.ExecuteOperations(new FinishTurnOperation());
    }

    /// <summary>
    /// No damage is dealt here; subclasses decide what a hit does.
    /// </summary>
    protected virtual void DealDamage(StageObjectBase chara)
    {
    }
}
