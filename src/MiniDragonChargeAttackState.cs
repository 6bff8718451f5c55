/*
 * Resolves a mini dragon's charge hit on a target set beforehand through SetAttackTarget. Without
 * a target it logs, returns to WAIT and ends the turn at once. Otherwise it raises the Attack flag
 * and waits until the ATTACK-tagged animation is half played. It then deals the damage, clears the
 * flag, returns to WAIT and finishes the turn. OnExit drops the target, so each entry needs a
 * fresh one.
 */
using UnityEngine;
using System.Linq;


public class MiniDragonChargeAttackState : State<CharacterBase>
{
    CharacterBase _attackTarget;

    public MiniDragon Owner
    {
        get { return (MiniDragon) base.Owner; }
    }

    public CharacterBase AttackTarget
    {
        get { return _attackTarget; }
    }

    public void SetAttackTarget(CharacterBase attackTarget)
    {
        _attackTarget = attackTarget;
    }

    public override void OnEnter()
    {
        if (!_attackTarget)
        {
            Debug.Log("MiniDragonAttackState has no attack target!", this);
            Owner.State.Change(Logic_Character_State.STATE.WAIT, true);
            Owner.Operator.ExecuteOperations(new FinishTurnOperation());
            return;
        }

        Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Attack"), true);

        var waitAnimatorCoroutine = UnityUtils.WaitUntil(this, () =>
        {
            // The state is read through Owner.Animation rather than the animator; damage fires at
            // 50% of the attack animation.
            var state = Owner.Animation.AnimatorStateInfo;

            return state.tagHash == AnimatorHashes.GetHash("ATTACK") && 
                   state.normalizedTime >= 0.5f;
        });

        AIUtil.InvokeAfterCoroutine(this, () =>
        {
            DealDamage(_attackTarget);
            Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Attack"), false);
            Owner.State.Change(Logic_Character_State.STATE.WAIT, true);
            Owner.Operator.ExecuteOperations(new FinishTurnOperation());
        }, waitAnimatorCoroutine);
    }

    public override void OnExit()
    {
        _attackTarget = null;
    }

    #region Private Method

    /// <summary>
    /// Combines a Thrust hit from the charge attack power with an elemental part from the owner's
    /// first attribute. It sends both to the target with a hit effect, then plays the attribute
    /// effect; the dark type also poisons.
    /// </summary>
    private void DealDamage(CharacterBase target)
    {
		var attackInfo = new AttackInfo {
			Attack = Owner.Parameter.AttackPowers.ElementAtOrDefault(MiniDragon.ATTACK_NUMBERS.CHARGE),
			Attributes = AttackAttributes.Thrust,
		};
		var _attackInfo = new AttackInfo {
			Attack = Owner.GetElementAttackPower( MiniDragon.ATTACK_NUMBERS.CHARGE ),
			Attributes = Owner.attributes[ 0 ],
		};
		var damageOperation = Owner.CreateDamageOperation(
            target,
			attackInfo,
			DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE,
			3f,
			.8f,
			_attackInfo
		);
		var hitEffectOperation = Owner.Effect.CreateHitEffectParameter();
        target.Operator.ExecuteOperations(damageOperation, hitEffectOperation);
		Owner.PlayAttrEffect( new AttackInfo[]{ attackInfo, _attackInfo }, target );

		if( Owner.CharacterType == CHARA_TYPE.MINI_DRAGON_DARK )
		{
			DealPoisionState(target);
		}
	}

	/// <summary>
	/// Reached only for MINI_DRAGON_DARK; the poison values are fixed and do not scale with attack
	/// power.
	/// </summary>
	private void DealPoisionState(CharacterBase target)
	{
		//--- 毒
		target.Operator.ExecuteOperations(
			new ToBePosionStatusOperation{
				type = 1,
				damage = 10,
				turn_count = 2,
			}
		);
    }

	#endregion
}
