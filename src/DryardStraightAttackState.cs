/*
 * Runs the Dryard's straight-line attack against a target set through SetAttackTarget. OnEnter
 * adds the target to the camera and starts a dolly. It then turns the owner toward the target,
 * starts the attack animation after 0.5 s and starts a row of tentacles after 1 s. When the
 * ATTACK-tagged clip passes 90%, it plays the attack sound and stops the animation. 0.8 s later it
 * damages every live, active character inside the owner's _fanArea, then returns to WAIT and ends
 * the turn. OnExit clears the target.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DryardStraightAttackState : State<CharacterBase>
{
    private const float TENTACLE_INTERVAL = 0.1f;
    /// <summary>
    /// Eight tentacles, placed 2 units apart along Z from 2 to 16.
    /// </summary>
    private const int tentacle_num = 8;

    private CharacterBase _attackTarget;

    public Dryard Owner { get { return (Dryard)base.Owner; } }
    public CharacterBase AttackTarget { get { return _attackTarget; } }

    public void SetAttackTarget(CharacterBase attackTarget)
    {
        _attackTarget = attackTarget;
    }

    public override void OnEnter()
    {
        Owner.CameraController.AddTarget(_attackTarget);
        Owner.CameraController.StartDolly();

        // With no target, the state returns to WAIT, ends the turn and plays the Idle clip
        // directly on the animator.
        if (!_attackTarget)
        {
            Debug.Log("DryardAttackState has no attack target!", this);
            Owner.State.Change(Logic_Character_State.STATE.WAIT, true);
            Owner.Operator.ExecuteOperations(new FinishTurnOperation());
            Owner.CacheAnimator.Play(AnimatorHashes.GetHash("Idle"));
            return;
        }

        AIUtil.LookAtTarget(Owner, _attackTarget, duration: 0.5f);

        UnityUtils.InvokeAfterSeconds(this, 0.5f,
            () =>
            {
                Owner.Animation.PlayAttack();
            });

        // The tentacles start 1 s after entry, whatever the animation wait below is doing.
        UnityUtils.InvokeAfterSeconds(this, 1F,
            () =>
            {
                StartCoroutine("PlayTentacle");
            });

        YieldInstruction waitUntil = UnityUtils.WaitUntil(this, () =>
        {
            var animStateInfo = Owner.Animation.AnimatorStateInfo;
            return animStateInfo.tagHash == AnimatorHashes.GetHash("ATTACK")
                && animStateInfo.normalizedTime >= 0.9f;
        });
        AIUtil.InvokeAfterCoroutine(this,
            () =>
            {
                Owner.Sound.AttackSE();
                Owner.Animation.StopAttack();

                // Damage and the end of the turn share one callback, so _fanArea is read 0.8 s
                // after the clip passes 90%.
                UnityUtils.InvokeAfterSeconds(
                this,
                0.8F,
                () =>
                {
                    DealDamage();

                    Owner.State.Change(Logic_Character_State.STATE.WAIT, true);
                    Owner.Operator.ExecuteOperations(new FinishTurnOperation());
                });
            }, waitUntil);
    }

    public override void OnExit()
    {
        _attackTarget = null;
    }

    /// <summary>
    /// ダメージ処理を行う。
    /// </summary>
    private void DealDamage()
    {
        // The filter keeps the players' side (Friends), where the other attacks keep Opponents.
        CharacterBase[] targets = Owner
                                 ._fanArea
                                 .StageObjectsIntersectsWith()
                                 .GameObjects()
                                 .Where(go => go.activeInHierarchy)
                                 .Components<CharacterBase>()
                                 .Alive()
                                 .Friends()
                                 .ToArray();

        // Both AttackInfo objects are built once, outside the loop, and shared by every target.
        // The physical part is marked Thrust.
        var attackInfo = new AttackInfo()
        {
            Attack = Owner.Parameter.AttackPowers.ElementAtOrDefault(Dryard.ATTACK_NUMBERS.STRAIGHT_ATTACK),
            Attributes = AttackAttributes.Thrust,
        };
        var attributeInfo = new AttackInfo()
        {
            Attack = Owner.GetElementAttackPower(Dryard.ATTACK_NUMBERS.STRAIGHT_ATTACK) * Owner.WindGuardElementMultiplier,
            Attributes = Owner.attributes[0],
        };

        // Unlike the range attack, every hit here is applied at once, with no delay per target.
        foreach (var target in targets)
        {
            var damageOperation = Owner.CreateDamageOperation(
                target,
                attackInfo,
                DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE | DAMAGE_FLAGS.DISABLE_COUNTER,
                3f, 2f,
                attributeInfo);

            var hitEffectOperation = Owner.Effect.CreateHitEffectParameter();

            target.Operator.ExecuteOperations(damageOperation);

            Owner.PlayAttrEffect(new[] { attackInfo, attributeInfo }, target);
        }
    }

    IEnumerator PlayTentacle()
    {
        // Z offset of the next tentacle: 2 for the first, then 4, 6 and so on up to 16 for the
        // eighth.
        var addZ = 2f;

        for (int i = 0; i < tentacle_num; i++)
        {
            var position = Vector3Utils.AddZ(Vector3.zero, addZ);
            var tentacleObj = Owner.CreateTentacle(position, Quaternion.identity);
            Owner.DestroyTentacle(tentacleObj, 0.5f);

            addZ += 2F;
            yield return new WaitForSeconds(TENTACLE_INTERVAL);
        }
    }
}
