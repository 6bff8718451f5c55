/*
 * Runs the Minotaur's melee attack on a target set beforehand with SetAttackTarget. OnEnter starts
 * the attack animation and hit sound, then waits until the ATTACK-tagged animator state is halfway
 * through. At that point it applies damage, returns to WAIT and finishes the turn. Without a
 * target it goes straight to WAIT and ends the turn. OnExit clears the target, so the target must
 * be set again before each entry.
 */
using System.Linq;
using UnityEngine;

public class MinotaurAttackState : StateWithSession
{
	private CharacterBase _attackTarget;

	public Minotaur Owner
	{
		get
		{
			return (Minotaur)base.Owner;
		}
	}

	public CharacterBase AttackTarget
	{
		get
		{
			return this._attackTarget;
		}
	}

	public void SetAttackTarget(CharacterBase attackTarget)
	{
		this._attackTarget = attackTarget;
	}

	public override void OnEnter()
	{
		// With no target, the state still idles and finishes the turn, so the turn does not hang.
		if (!this._attackTarget)
		{
			Debug.Log("MinotaurAttackState has no attack target!", this);
			this.Owner.Animation.StopMove();
			this.Owner.State.Change(Logic_Character_State.STATE.WAIT, true);
			this.Owner.Operator.ExecuteOperations(new Operation[]
			{
				new FinishTurnOperation()
			});
			this.Owner.CacheAnimator.Play(AnimatorHashes.GetHash("Idle"));
			return;
		}
		this.Owner.Animation.PlayAttack();
		this.Owner.Sound.AttackSE();
		YieldInstruction condition = UnityUtils.WaitUntil(this, delegate
		{
			AnimatorStateInfo animatorStateInfo = this.Owner.Animation.AnimatorStateInfo;
			// Damage lands once the ATTACK-tagged state reaches normalizedTime 0.5.
			return animatorStateInfo.tagHash == AnimatorHashes.GetHash("ATTACK") && animatorStateInfo.normalizedTime >= 0.5f;
		});
		AIUtil.InvokeAfterCoroutine(this, delegate
		{
			this.DealDamage(this._attackTarget);
			this.Owner.Animation.StopAttack();
			this.Owner.Animation.StopMove();
			this.Owner.State.Change(Logic_Character_State.STATE.WAIT, true);
			this.Owner.Operator.ExecuteOperations(new Operation[]
			{
				new FinishTurnOperation()
			});
		}, condition);
	}

	public override void OnExit()
	{
		this._attackTarget = null;
		this.Owner.Animation.StopMove();
		this.Owner.Animation.StopAttack();
	}

	/// <summary>
	/// Splits the hit into a physical part from the ATTACK power and an element part using the
	/// first attribute. Both are sent to the target's operator together with a hit effect, and both
	/// feed PlayAttrEffect.
	/// </summary>
	private void DealDamage(CharacterBase target)
	{
		AttackInfo attackInfo = new AttackInfo
		{
			Attack = this.Owner.Parameter.AttackPowers.ElementAtOrDefault(Minotaur.ATTACK_NUMBERS.ATTACK)
		};
		AttackInfo attackInfo2 = new AttackInfo
		{
			Attack = this.Owner.GetElementAttackPower(Minotaur.ATTACK_NUMBERS.ATTACK),
			Attributes = this.Owner.attributes[0]
		};
		DirectDamageOperation operation = this.Owner.CreateDamageOperation(target, attackInfo, DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE, 3f, 2f, new AttackInfo[]
		{
			attackInfo2
		});
		HitEffectOperation hitEffectOperation = this.Owner.Effect.CreateHitEffectParameter();
		target.Operator.ExecuteOperations(new Operation[]
		{
			operation,
			hitEffectOperation
		});
		this.Owner.PlayAttrEffect(new AttackInfo[]
		{
			attackInfo,
			attackInfo2
		}, target);
	}
}
