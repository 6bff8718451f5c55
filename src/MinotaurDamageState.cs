/*
 * Handles the Minotaur being hit. It freezes the body, stops any knockback and may start a new
 * one, then plays either a guard block or a damage reaction. A block needs both Guard and
 * isNoDamage, and it returns to the default state at once. Otherwise the damage animation plays,
 * guarded or not. If HP is zero or below, the state goes to DIE; if not, it waits for the damage
 * animation to reach 0.8 with a 15 second timeout, then dies or returns.
 */
using UnityEngine;

public class MinotaurDamageState : StateWithSession, ICharacterDamageState
{
	private KnockBackParameter _knockBackParameter;

	public Minotaur Owner
	{
		get
		{
			return (Minotaur)base.Owner;
		}
	}

	public KnockBackParameter KnockBackParameter
	{
		get
		{
			return this._knockBackParameter;
		}
		set
		{
			this._knockBackParameter = value;
		}
	}

	public override void OnEnter()
	{
		// guard is captured on entry, so the wait and timeout callbacks use the guard value from
		// when the hit landed.
		bool guard = this.Owner.Guard;
		bool isNoDamage = this.Owner.isNoDamage;
		this.Owner.FreezeRigidbody();
		StageObjectUtils.StopKnockBack(this.Owner);
		// A new knockback starts only with a parameter of positive duration; the previous
		// knockback is stopped either way.
		if (this.Owner.CanKnockBack && this._knockBackParameter != null && this._knockBackParameter.Duration >= float.Epsilon)
		{
			StageObjectUtils.StartKnockBack(this.Owner, this._knockBackParameter);
		}
		if (guard && isNoDamage)
		{
			this.Owner.CacheAnimator.Play(AnimatorHashes.GetHash((!guard) ? "Idle" : "Guard_Idle"));
			// The no-damage flag is used up here, so it blocks only one hit.
			this.Owner.isNoDamage = false;
			this.Owner.Effect.GuardEffect();
			this.Owner.Operator.ExecuteOperations(new Operation[]
			{
				new CharacterStateOperation()
			});
		}
		else
		{
			this.Owner.Animation.PlayDamage();
			this.Owner.CacheAnimator.Play(AnimatorHashes.GetHash((!guard) ? "Damage" : "Guard_Damage"));
			// Zero HP skips the wait and goes straight to DIE with guard turned off.
			if (this.Owner.Status.HP <= 0)
			{
				this.Owner.Animation.StopGuard();
				this.Owner.Guard = false;
				this.Owner.Operator.ExecuteOperations(new Operation[]
				{
					new CharacterStateOperation
					{
						State = Logic_Character_State.STATE.DIE
					}
				});
			}
			else
			{
				// Waits for the DAMAGE_WAIT or GUARD_DAMAGE_WAIT tag at normalizedTime 0.8. After
				// 15 seconds the timeout logs a warning and forces the idle or guard idle
				// animation instead.
				YieldInstruction condition = UnityUtils.WaitUntilOrTimeout(this, delegate
				{
					AnimatorStateInfo currentAnimatorStateInfo = this.Owner.CacheAnimator.GetCurrentAnimatorStateInfo(0);
					return currentAnimatorStateInfo.tagHash == AnimatorHashes.GetHash((!guard) ? "DAMAGE_WAIT" : "GUARD_DAMAGE_WAIT") && currentAnimatorStateInfo.normalizedTime >= 0.8f;
				}, 15f, delegate
				{
					Logging.GetLogger("root.character-damage-state").LogWarning("Waiting for DAMAGE_WAIT is timeout!", new object[0]);
					this.Owner.CacheAnimator.Play(AnimatorHashes.GetHash((!guard) ? "Idle" : "Guard_Idle"));
					this.Owner.Animation.StopDamage();
				});
				base.InvokeAfterCoroutineWithinSession(condition, delegate
				{
					// HP is checked again after the wait before choosing DIE or the default state.
					if (this.Owner.Status.HP <= 0)
					{
						this.Owner.Animation.StopGuard();
						this.Owner.Guard = false;
						this.Owner.Operator.ExecuteOperations(new Operation[]
						{
							new CharacterStateOperation
							{
								State = Logic_Character_State.STATE.DIE
							}
						});
					}
					else
					{
						this.Owner.Operator.ExecuteOperations(new Operation[]
						{
							new CharacterStateOperation()
						});
					}
				});
			}
		}
	}

	public override void OnExit()
	{
		base.OnExit();
		this.Owner.Animation.StopDamage();
	}
}
