/*
 * Runs the queen's spread-poison attack. OnEnter turns the queen toward the target, then after 0.2
 * s plays "SpreadPoison" with timed actions: the camera dolly at timing 0, the sound and damage to
 * every spread target at 0.5, and a state change plus turn end at 1. Each target takes direct
 * damage and then a poison status whose damage and turn count come from the queen's attack table.
 * OnExit stops the dolly and restarts the idle effect that was ended when the animation began.
 */
using System.Linq;
using UnityEngine;

public class QueenSpreadPoisonState : StateWithSession
{
	private CharacterBase _attackTarget;

	public Queen Owner
	{
		get
		{
			return (Queen)base.Owner;
		}
	}

	public CharacterBase AttackTarget
	{
		get
		{
			return _attackTarget;
		}
		set
		{
			_attackTarget = value;
		}
	}

	public override void OnEnter()
	{
		base.OnEnter();
		// Without a target, the state requests a state change and finishes the turn at once, so
		// the queen's turn still ends.
		if (null == _attackTarget)
		{
			Debug.Log("AttackState has no attack target!", this);
			Owner.Operator.ExecuteOperations(new CharacterStateOperation(), new FinishTurnOperation());
			return;
		}
		CharacterAnimation.AnimationAction cameraAction = new CharacterAnimation.AnimationAction();
		cameraAction.timing = 0f;
		cameraAction.action = delegate
		{
			Owner.CameraController.AddTarget(_attackTarget);
			Owner.CameraController.StartDolly();
		};
		CharacterAnimation.AnimationAction seAction = new CharacterAnimation.AnimationAction();
		seAction.timing = 0.5f;
		seAction.action = delegate
		{
			Owner.Sound.PlaySE_SpreadPoison();
		};
		CharacterAnimation.AnimationAction dealDamageAction = new CharacterAnimation.AnimationAction();
		dealDamageAction.timing = 0.5f;
		dealDamageAction.action = delegate
		{
			// Targets are fetched when the action fires, not on entry, so the set is taken at the
			// moment of damage.
			CharacterBase[] spreadPoisonTargets = Owner.GetSpreadPoisonTargets();
			foreach (CharacterBase target in spreadPoisonTargets)
			{
				DealDamage(target);
			}
		};
		CharacterAnimation.AnimationAction stateChangeAction = new CharacterAnimation.AnimationAction();
		stateChangeAction.timing = 1f;
		stateChangeAction.action = delegate
		{
			Owner.Operator.ExecuteOperations(new CharacterStateOperation());
		};
		CharacterAnimation.AnimationAction finishTurnAction = new CharacterAnimation.AnimationAction();
		finishTurnAction.timing = 1f;
		finishTurnAction.action = delegate
		{
			Owner.Operator.ExecuteOperations(new FinishTurnOperation());
		};
		AIUtil.LookAtTarget(Owner, _attackTarget, 0.2f);
		// Waits the same 0.2 s given to LookAtTarget, so the animation starts after the turn
		// toward the target.
		UnityUtils.InvokeAfterSeconds(this, 0.2f, delegate
		{
			Owner.Animation.Play("SpreadPoison", cameraAction, seAction, dealDamageAction, stateChangeAction, finishTurnAction);
			Owner.Effect.ActivateEffect(Owner.Effect.Parameter.Queen_SpreadPoison, true);
			// The idle effect is paused for the attack; OnExit begins it again.
			Owner.Effect.IdleEffect.End();
		});
	}

	public override void OnExit()
	{
		Owner.CameraController.StopDolly();
		Owner.Effect.IdleEffect.Begin();
		// Cleared so a later entry without a newly set target takes the no-target path instead of
		// reusing this one.
		_attackTarget = null;
		base.OnExit();
	}

	private void DealDamage(CharacterBase target)
	{
		// Base power comes from the SPREAD_POISON slot of AttackPowers, or the default value if
		// the list is shorter. attackParam adds the element power and the queen's first attribute.
		AttackInfo attackInfo = new AttackInfo
		{
			Attack = Owner.Parameter.AttackPowers.ElementAtOrDefault(Queen.ATTACK_NUMBERS.SPREAD_POISON)
		};
		AttackInfo attackParam = new AttackInfo
		{
			Attack = Owner.GetElementAttackPower(Queen.ATTACK_NUMBERS.SPREAD_POISON),
			Attributes = Owner.attributes[0]
		};
		// With no attribute, a plain hit effect is sent to the target; otherwise the attribute
		// effect is played from both infos.
		if (Owner.attributes[0] == AttackAttributes.None)
		{
			HitEffectOperation op = Owner.Effect.CreateHitEffectParameter();
			target.Operator.ExecuteOperations(op);
		}
		else
		{
			Owner.PlayAttrEffect(new AttackInfo[2] { attackInfo, attackParam }, target);
		}
		// 3 and 0.8 sit where SlimeAttackState.PercentDamage passes its knock-back speed and
		// duration. The flags put the target into its damage state and set DISABLE_COUNTER.
		DirectDamageOperation directDamageOperation = Owner.CreateDamageOperation(target, attackInfo, DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE | DAMAGE_FLAGS.DISABLE_COUNTER, 3f, 0.8f, attackParam);
		target.Operator.ExecuteOperations(directDamageOperation);
		Operator @operator = target.Operator;
		Operation[] operations = new Operation[1];
		ToBePosionStatusOperation toBePosionStatusOperation = new ToBePosionStatusOperation();
		// Poison is applied after the direct damage, with type 1 and values from the POISON and
		// POISON_TURN_COUNT slots.
		toBePosionStatusOperation.type = 1;
		toBePosionStatusOperation.damage = Owner.Parameter.AttackPowers.ElementAtOrDefault(Queen.ATTACK_NUMBERS.POISON);
		toBePosionStatusOperation.turn_count = Owner.Parameter.AttackPowers.ElementAtOrDefault(Queen.ATTACK_NUMBERS.POISON_TURN_COUNT);
		operations[0] = toBePosionStatusOperation;
		@operator.ExecuteOperations(operations);
	}
}
