/*
 * Kick attack state. Entry without a target resets the state and finishes the turn at once.
 * Otherwise the cockatrice turns toward the target for 0.1 seconds, then plays the kick. The
 * animation deals damage at 0.25, and at its end changes state and finishes the turn. The hit
 * sound plays 0.6 seconds after the kick starts. _DealDamage sends a physical part and an element
 * part together with knockback and a hit effect. OnExit clears the target.
 */
using UnityEngine;
using System.Linq;

public class CockatriceKickState : State<CharacterBase>
{
	const float LOOK_AT_TARGET_TIME_IN_SEC = 0.1f;
	const float DEAL_DAMAGE_DELAY = 0.25f;
	const float KNOCK_BACK_SPEED = 12f;
	const float KNOCK_BACK_DURATION = 0.8f;
	const AttackAttributes ATTACK_ATTRIBUTE = AttackAttributes.None;

	CharacterBase _attackTarget;

	public new Cockatrice Owner {
		get { return (Cockatrice)base.Owner; }
	}

	public CharacterBase AttackTarget
	{
		get { return _attackTarget; }
		set { _attackTarget = value; }
	}

	public override void OnEnter ()
	{
		if(null == _attackTarget) {
			Debug.Log("CockatriceKickState has no attack target!", this);
			Owner.Operator.ExecuteOperations(new CharacterStateOperation());
            Owner.Operator.ExecuteOperations(new FinishTurnOperation());
			return;
		}

		var dealDamageAction = new CharacterAnimation.AnimationAction();
		dealDamageAction.timing = DEAL_DAMAGE_DELAY;
		dealDamageAction.action = () => {
				_DealDamage(_attackTarget);
		};

		var stateChangeAction = new CharacterAnimation.AnimationAction();
		stateChangeAction.timing = 1;
		stateChangeAction.action = () => {
			Owner.Operator.ExecuteOperations(new CharacterStateOperation());
		};

		var finishTurnAction = new CharacterAnimation.AnimationAction();
		finishTurnAction.timing = 1;
		finishTurnAction.action = () =>{
            Owner.Operator.ExecuteOperations(new FinishTurnOperation());
		};

		AIUtil.LookAtTarget(Owner, _attackTarget, LOOK_AT_TARGET_TIME_IN_SEC);

		// The kick starts only after the look-at time, so the turn completes before the animation
		// begins.
		this.InvokeAfterSeconds(LOOK_AT_TARGET_TIME_IN_SEC, () => 
			{
				Owner.Sound.PlayAttack();
				Owner.Animation.Play("Kick", dealDamageAction, stateChangeAction, finishTurnAction);
				this.InvokeAfterSeconds(0.6f, () =>
					{
						Owner.Sound.PlayKickHit();
					});
			});


	}

	public override void OnExit ()
	{
		_attackTarget = null;
	}

	void _DealDamage(CharacterBase target)
	{   
		// The physical part uses AttackPowers[KICK]. A missing slot gives 0.
		var kickDamage = new AttackInfo{
			Attack = Owner.Parameter.AttackPowers.ElementAtOrDefault(Cockatrice.ATTACK_NUMBERS.KICK),
		};

		// The element part uses the element power for KICK and the first entry of attributes.
		var attrDamage = new AttackInfo{
			Attack = Owner.GetElementAttackPower(Cockatrice.ATTACK_NUMBERS.KICK),
			Attributes = Owner.attributes[0],
		};

		var dealDamageOperation = Owner.CreateDamageOperation(
			target, 
			kickDamage, 
			DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE, 
			KNOCK_BACK_SPEED, 
			KNOCK_BACK_DURATION, 
			attrDamage
		);
		var hitEffect = Owner.Effect.CreateHitEffectParameter();
		// The damage and the hit effect go through the target's operator in one call.
		target.Operator.ExecuteOperations(dealDamageOperation, hitEffect);

        Owner.PlayAttrEffect(new AttackInfo[] { kickDamage, attrDamage }, target);
	}
}
