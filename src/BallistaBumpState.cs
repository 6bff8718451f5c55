/*
 * Runs one charge by the ballista toward TargetPoint. On entry it disables the collider, adds the
 * point to the camera dolly, turns to face the point, then sets the Run animator flag and attaches
 * slide effects at the two rear wheels. Each Update, while layer 0 plays a state tagged RUN, it
 * damages each live stage object the ballista's sphere newly overlaps and moves toward the point.
 * On arrival it knocks itself back and then finishes the turn. OnExit undoes the entry setup and
 * resets the per-charge state, so TargetPoint must be set again before each entry.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class BallistaBumpState : BallistaStateBase
{
    /// <summary>
    /// Set by the caller before entry; OnEnter and Update read .Value, which throws while it is
    /// null, and OnExit clears it.
    /// </summary>
    public Vector3? TargetPoint = null;

    /// <summary>
    /// ブリスタが衝突した StageObject
    /// </summary>
    HashSet<StageObjectBase> _lastHitObjects = new HashSet<StageObjectBase>();

    EffectPlayer _effectPlayer = null;

    /// <summary>
    /// Guards the arrival block so the stop effect, knockback and turn end start once per charge;
    /// OnExit resets it.
    /// </summary>
    bool _arrived = false;

    EffectBase slideEffectLeft;
    EffectBase slideEffectRight;

    // Properties
    public Ballista Owner { get { return base.Owner as Ballista; } }

    // Overrides
    public override void OnEnter()
    {
        base.OnEnter();

        // The collider stays off for the whole charge and is turned back on in OnExit.
        Owner.CacheCollider.enabled = false;

        Owner.CameraController.AddTargetPoint(TargetPoint.Value);
        Owner.CameraController.StartDolly();

        // Run is only set once the turn coroutine finishes, so the ballista faces the point before
        // the RUN-tagged animation (and with it Update's movement) begins.
        var rotCoroutine = LookAtPoint(TargetPoint.Value, true);
        InvokeAfterCoroutineWithinSession(rotCoroutine, () =>
        {
            Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Run"), true);
        });

        _effectPlayer = Owner.ComponentCache
            .GetComponent<BallistaEffectPlayer>(true);

        // Without an effect player the slide effects are never created, and OnExit does not stop
        // them.
        if(_effectPlayer)
        {
            slideEffectLeft = _effectPlayer.PlayEffect("SLIDE", false);
            var trans = Owner.CacheTrans.FindChildByName("wheel_back_l").transform;
            slideEffectLeft.CacheTrans.parent = Owner.CacheTrans;
            slideEffectLeft.CacheTrans.position = trans.position;
            slideEffectLeft.CacheTrans.rotation = Quaternion.identity;

            slideEffectRight = _effectPlayer.PlayEffect("SLIDE", false);
            trans = Owner.CacheTrans.FindChildByName("wheel_back_r").transform;
            slideEffectRight.CacheTrans.parent = Owner.CacheTrans;
            slideEffectRight.CacheTrans.position = trans.position;
            slideEffectRight.CacheTrans.rotation = Quaternion.identity;
        }
    }

    public override void OnExit()
    {
        Owner.CameraController.StopDolly();

        Owner.CacheCollider.enabled = true;
        TargetPoint = null;
        _lastHitObjects.Clear();
        _arrived = false;

        if (_effectPlayer)
        {
            _effectPlayer.StopEffect(slideEffectLeft);
            _effectPlayer.StopEffect(slideEffectRight);
        }
        base.OnExit();
    }

    void Update()
    {
        // Hits and movement happen only in RUN-tagged animator states, so nothing moves while the
        // ballista is still turning.
        if (Owner.CacheAnimator.GetCurrentAnimatorStateInfo(0).tagHash == AnimatorHashes.GetHash("RUN"))
        {
            // Objects overlapping the owner's sphere that are active in the hierarchy and alive;
            // ToArray lets the same snapshot be both iterated and merged into _lastHitObjects.
            var hitObjects = StageObjectUtils.Alive(StageObjectUtils.StageObjectsIntersectsWith(Owner.GetSphere())
                .Where(stageObj => stageObj.gameObject.activeInHierarchy))
                .ToArray();

            foreach (var stageObj in hitObjects)
            {
                // Each object is hit at most once per charge; one that leaves the sphere and
                // returns is still skipped until OnExit clears the set.
                if (!_lastHitObjects.Contains(stageObj))
                {
                    // Same-team objects get 0 power; others get the Bump entry of AttackPowers, or
                    // the element type's default if that list is too short.
                    var attackPower = (stageObj.PlayerType == Owner.PlayerType) ? 0 : Owner.Parameter.AttackPowers.ElementAtOrDefault(Ballista.AttackNumbers.Bump);
                    // Characters get a damage operation with the ballista's forward as direction;
                    // gimmicks first compute their damage from the attack, then apply it.
                    if (stageObj is CharacterBase)
                    {
                        stageObj.Operator.ExecuteOperations(
                            Owner.CreateDamageOperation(
                                stageObj,
                                attackPower,
                                Owner.CacheTrans.forward));
                    }
                    else if (stageObj is StageGimmickBase)
                    {
                        var gimmick = (StageGimmickBase)stageObj;
                        var damage = gimmick.DamageWithAttack(Owner, attackPower, true);
                        gimmick.Operator.ExecuteOperations(
                            gimmick.CreateaDamageOperation(Owner, damage));
                    }

                    if (_effectPlayer)
                    {
                        _effectPlayer.PlayEffectOneShot("ATTACK", stageObj.CacheTrans.position);
                    }

                    Singleton<Sounds>.I.PlaySE(Owner.SEParam.GetClip(Owner.SEParam.Bump));
                }
            }
            // Records this frame's overlaps so the next frame does not hit them again.
            _lastHitObjects.UnionWith(hitObjects);

            // Steps at 50 units per second without passing the point; at 60 fps one step is about
            // 0.83 units.
            Owner.CacheTrans.position = Vector3.MoveTowards(Owner.CacheTrans.position, TargetPoint.Value, 50 * Time.deltaTime);
            // Arrival within 1 unit; the step never passes the point.
            if (!_arrived && (TargetPoint.Value - Owner.CacheTrans.position).sqrMagnitude <= (1 * 1))
            {
                _arrived = true;
                // 目的地に到着
                Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Run"), false);

                if (_effectPlayer)
                {
                    _effectPlayer.PlayEffectOneShot("STOP", transform.position);
                }

                // 手動でノックバックする
                var knockBackCoroutine = StageObjectUtils.StartKnockBack(Owner, new KnockBackParameter()
                {
                    Direction = Owner.CacheTrans.forward,
                    InitialSpeed = 3,
                    Duration = 0.8f,
                    DontRotate=true
                });
                // Once the 0.8 s knockback ends, the ballista's character state operation runs and
                // the turn is finished.
                InvokeAfterCoroutineWithinSession(knockBackCoroutine, () => {
                    Owner.Operator.ExecuteOperations(
                        new CharacterStateOperation(),
                        new FinishTurnOperation());
                });
            }
        }
    }
}
