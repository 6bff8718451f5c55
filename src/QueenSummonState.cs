/*
 * Runs the queen's summon attack. After turning toward the target for 0.2 s, it plays "Summon"
 * with the summon sound and camera dolly at timing 0, three damage passes over the summon targets
 * at 0.5, 0.7 and 0.9, and a state change plus turn end at 1. Unlike spread poison, it applies no
 * poison status and leaves the idle effect running.
 */
using System.Linq;
using UnityEngine;

public class QueenSummonState : StateWithSession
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
		// Without a target, the state requests a state change and ends the turn at once instead of
		// animating.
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
		seAction.timing = 0f;
		seAction.action = delegate
		{
			Owner.Sound.PlaySE_Summon();
		};
		CharacterAnimation.AnimationAction dealDamageAction = new CharacterAnimation.AnimationAction();
		dealDamageAction.timing = 0.5f;
		dealDamageAction.action = delegate
		{
			// Each pass re-queries the targets, so a character that drops out of the set between
			// passes takes fewer than three hits.
			CharacterBase[] summonTargets = Owner.GetSummonTargets();
			foreach (CharacterBase target in summonTargets)
			{
				DealDamage(target);
			}
		};
		CharacterAnimation.AnimationAction dealDamageAction2 = new CharacterAnimation.AnimationAction();
		// The three passes are spread at 0.5, 0.7 and 0.9, all before the end actions at 1.
		dealDamageAction2.timing = 0.7f;
		dealDamageAction2.action = delegate
		{
			CharacterBase[] summonTargets = Owner.GetSummonTargets();
			foreach (CharacterBase target in summonTargets)
			{
				DealDamage(target);
			}
		};
		CharacterAnimation.AnimationAction dealDamageAction3 = new CharacterAnimation.AnimationAction();
		dealDamageAction3.timing = 0.9f;
		dealDamageAction3.action = delegate
		{
			CharacterBase[] summonTargets = Owner.GetSummonTargets();
			foreach (CharacterBase target in summonTargets)
			{
				DealDamage(target);
			}
		};
		CharacterAnimation.AnimationAction stateChangeAction = new CharacterAnimation.AnimationAction();
		stateChangeAction.timing = 1f;
		// Shares timing 1 with finishTurnAction and is passed to Play before it, the same order
		// the no-target path uses.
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
		UnityUtils.InvokeAfterSeconds(this, 0.2f, delegate
		{
			Owner.Animation.Play("Summon", cameraAction, seAction, dealDamageAction, dealDamageAction2, dealDamageAction3, stateChangeAction, finishTurnAction);
			Owner.Effect.ActivateEffect(Owner.Effect.Parameter.Queen_Summon, true);
		});
	}

	public override void OnExit()
	{
		Owner.CameraController.StopDolly();
		_attackTarget = null;
		base.OnExit();
	}

	private void DealDamage(CharacterBase target)
	{
		// Every pass builds its damage from the same SUMMON power. A target present in all three
		// passes gets three direct-damage operations from that one value.
		AttackInfo attackInfo = new AttackInfo
		{
			Attack = Owner.Parameter.AttackPowers.ElementAtOrDefault(Queen.ATTACK_NUMBERS.SUMMON)
		};
		AttackInfo attackParam = new AttackInfo
		{
			Attack = Owner.GetElementAttackPower(Queen.ATTACK_NUMBERS.SUMMON),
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
		// These are the same flags and the same 3 and 0.8 values as spread poison, but no poison
		// status follows.
		DirectDamageOperation directDamageOperation = Owner.CreateDamageOperation(target, attackInfo, DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE | DAMAGE_FLAGS.DISABLE_COUNTER, 3f, 0.8f, attackParam);
		target.Operator.ExecuteOperations(directDamageOperation);
	}
}
