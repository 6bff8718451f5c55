/*
 * Damage state for the Mimic: it halts the body, plays an open or closed damage animation, applies
 * knockback when allowed, then hands off. At 0 HP it plays the die sound, waits for the DEAD
 * animation tag and switches to DIE; otherwise it waits for the matching damage-wait tag.
 */
using System;
using UnityEngine;

public class MimicDamageState : CharacterDamageState
{
	private KnockBackParameter _knockBackParameter => KnockBackParameter;

	public Mimic Owner => (Mimic)base.Owner;

	public override void OnEnter()
	{
		// Read before anything else changes, so every later branch and callback uses the pose at
		// the moment of the hit.
		bool isClosed = Owner.IsClosed;

		Owner.FreezeRigidbody();
		StageObjectUtils.StopKnockBack(Owner);

		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("NormalDamage"), true);

		if (isClosed)
		{
			Owner.CacheAnimator.Play(AnimatorHashes.GetHash("CloseDamage"));
		}
		else
		{
			Owner.CacheAnimator.Play(AnimatorHashes.GetHash("Damage"));
		}

		// A knockback with a duration below float.Epsilon, such as zero, is skipped; any earlier
		// knockback was already stopped above.
		if (Owner.CanKnockBack && _knockBackParameter != null && _knockBackParameter.Duration >= float.Epsilon)
		{
			StageObjectUtils.StartKnockBack(Owner, _knockBackParameter);
		}

		if (Owner.Status.HP <= 0)
		{
			UnityUtils.InvokeAfterSeconds(this, 0.3f, (Action)(() =>
			{
				Sounds.I.PlaySE(Owner.SEParam.GetClip(Owner.SEParam.Die));
			}));

			Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Dead"), true);

			InvokeAfterCoroutineWithinSession(UnityUtils.WaitUntil(
				this, () => Owner.CacheAnimator.GetCurrentAnimatorStateInfo(0).tagHash == AnimatorHashes.GetHash("DEAD")
			),
			(Action)(() =>
			{
				Owner.Operator.ExecuteOperations(
					new CharacterStateOperation { State = Logic_Character_State.STATE.DIE }
				);
			}));
		}
		else
		{
			// Waits up to 15 seconds; the timeout action logs a warning and forces the Idle or
			// Close animation matching isClosed.
			var dmgWaitAnimCoroutine = UnityUtils.WaitUntilOrTimeout(
				this,
				() => Owner.CacheAnimator.GetCurrentAnimatorStateInfo(0).tagHash == AnimatorHashes.GetHash(!isClosed ? "DAMAGE_WAIT" : "CLOSE_DAMAGE_WAIT"),
				15f,
				(Action)(() =>
				{
					Logging.GetLogger("root.character-damage-state").LogWarning(
					  "Waiting for DAMAGE_WAIT is timeout!"
					);
					Owner.CacheAnimator.Play(AnimatorHashes.GetHash(!isClosed ? "Idle" : "Close"));
				})
			);
			InvokeAfterCoroutineWithinSession(dmgWaitAnimCoroutine, (Action)(() =>
			{
				// HP is checked again because it may have reached 0 while the damage animation
				// played.
				if (Owner.Status.HP <= 0)
				{
					Owner.Operator.ExecuteOperations(
						new CharacterStateOperation { State = Logic_Character_State.STATE.DIE }
					);
				}
				else
				{
					Owner.Operator.ExecuteOperations(
						new CharacterStateOperation()
					);
				}
			}));
		}
	}
}
