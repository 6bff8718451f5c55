/*
 * Runs the Dryard's tentacle attack. On entry it faces the target, then on fixed delays plays the
 * attack animation and spawns a tentacle at the target. Once the ATTACK-tagged animation reaches
 * 90%, it deals damage, returns to WAIT and ends the turn. SetAttackTarget must be called before
 * entry, because OnExit clears the target and each entry needs a fresh one.
 */
using System.Linq;
using UnityEngine;

public class DryardAttackState : State<CharacterBase>
{
    CharacterBase _attackTarget;

    public new Dryard Owner
    {
        get { return (Dryard)base.Owner; }
    }

    public CharacterBase AttackTarget
    {
        get { return _attackTarget; }
    }

    public void SetAttackTarget(CharacterBase attackTarget)
    {
        _attackTarget = attackTarget;
    }

    public override void OnEnter ()
    {
        // Without a target it falls back to WAIT, ends the turn and plays the idle clip that
        // matches the current form.
        if(!_attackTarget)
        {
            Debug.Log("DryardAttackState has no attack target!", this);
            Owner.State.Change(Logic_Character_State.STATE.WAIT, true);
            Owner.Operator.ExecuteOperations(new FinishTurnOperation());
            Owner.Animation.StopMove();

            Owner.CacheAnimator.Play(
                AnimatorHashes.GetHash(Owner.IsFlower ? "FlowerIdle" : "Idle"));
            return;
        }
		
        AIUtil.LookAtTarget (Owner, _attackTarget);

        // Timing: the animation starts at 0.5 s and the tentacle appears at 0.9 s. The tentacle is
        // moved onto the target's position and destroyed after 0.5 s.
        UnityUtils.InvokeAfterSeconds (this, 0.5f, () => {
            Owner.Animation.PlayAttack();
        });

        UnityUtils.InvokeAfterSeconds(this, 0.9f, () => {
            var tentacle = Owner.CreateTentacle (Vector3.zero, Owner.CacheTrans.rotation);
            tentacle.transform.position = _attackTarget.CacheTrans.position;
            Owner.DestroyTentacle (tentacle, 0.5f);
        });

        // Damage is tied to animation progress rather than a timer. It waits until the
        // ATTACK-tagged state is at normalized time 0.9 or later.
        var coroutine = UnityUtils.WaitUntil (this, () => {
            var animInfo = Owner.Animation.AnimatorStateInfo;
            return animInfo.tagHash == AnimatorHashes.GetHash("ATTACK") &&
                    animInfo.normalizedTime >= 0.9f;
        });

        AIUtil.InvokeAfterCoroutine(this, () => {
            DealDamage(_attackTarget);
            Owner.Animation.StopAttack();
            Owner.State.Change(Logic_Character_State.STATE.WAIT, true);
            Owner.Operator.ExecuteOperations(new FinishTurnOperation());
        }, coroutine);
    }

    public override void OnExit ()
    {
        Owner.Animation.StopAttack();
        Owner.Animation.StopMove();
        _attackTarget = null;
    }

    /// <summary>
    /// Builds two hits sent in one damage operation with a hit effect. One is an element hit scaled
    /// by WindGuardElementMultiplier, which the guard state sets. The other is a physical thrust
    /// hit.
    /// </summary>
    void DealDamage(CharacterBase target){
        //Dryard attr attack
        var attrAttack = new AttackInfo {Attack = Owner.GetElementAttackPower(Dryard.ATTACK_NUMBERS.ATTACK) * Owner.WindGuardElementMultiplier, Attributes = Owner.attributes[0]};

        //Dryard attack
        var dryardAttackPower = Owner.Parameter.AttackPowers.ElementAtOrDefault(Dryard.ATTACK_NUMBERS.ATTACK);
        var dryardAttack = new AttackInfo {Attack = dryardAttackPower, Attributes = AttackAttributes.Thrust};

        var operation = Owner.CreateDamageOperation (target, dryardAttack,
                DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE,
                3, 2f, attrAttack);
        var hitEffect = Owner.Effect.CreateHitEffectParameter();
        target.Operator.ExecuteOperations(operation, hitEffect);
        Owner.PlayAttrEffect (new[] { dryardAttack,  attrAttack}, target);
   }
}
