/*
 * State for the bat's basic hit. BatAttackOperation sets the target before changing into it.
 * OnEnter either drops to WAIT and finishes the turn when there is no target, or starts the Attack
 * animation and deals damage once the ATTACK-tagged animation passes its midpoint, then clears the
 * flag, returns to WAIT and finishes the turn. OnExit clears the target so it is not reused.
 */
using UnityEngine;
using System.Linq;

public class BatAttackState : State<CharacterBase>
{
	private CharacterBase _attackTarget;

	public new Bat Owner { get { return (Bat)base.Owner; } }

	public CharacterBase AttackTarget { get { return _attackTarget; } }

	public void SetAttackTarget(CharacterBase attackTarget)
	{
		_attackTarget = attackTarget;
	}

	public override void OnEnter()
	{
		// Unity's bool conversion also treats a destroyed target as missing.
		if (!_attackTarget)
		{
			Debug.Log("BatAttackState has no attack target!", this);
			Owner.State.Change(Logic_Character_State.STATE.WAIT);
			Owner.Operator.ExecuteOperations(new FinishTurnOperation());
			Owner.CacheAnimator.Play(AnimatorHashes.GetHash("Idle"));
		}
		else
		{
			Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Attack"), true);
			// Polls until the current animator state is tagged ATTACK and at least half played.
			var waitUntilAnimationFinished = UnityUtils.WaitUntil(this,
				() => {
					var currentState = Owner.Animation.AnimatorStateInfo;
					return (currentState.tagHash == AnimatorHashes.GetHash("ATTACK") && currentState.normalizedTime >= 0.5f);
				});
			AIUtil.InvokeAfterCoroutine(this, () => {

				DealDamage(_attackTarget);

				Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Attack"), false);
				Owner.State.Change(Logic_Character_State.STATE.WAIT);
				Owner.Operator.ExecuteOperations(new FinishTurnOperation());
			}, waitUntilAnimationFinished);
		}
	}

	/// <summary>
	/// Runs on every exit, so a later entry without SetAttackTarget takes the no-target branch.
	/// </summary>
	public override void OnExit()
	{
		_attackTarget = null;
	}

	private void DealDamage(CharacterBase target)
	{
		// Builds two hits: a thrust hit from raw slot 0, and an elemental hit from slot 0 scaled
		// by the element rate with the first base attribute. With attack 100 and rate 50 the
		// second hit's power is 50.
		var originalAttr = new AttackInfo() {
			Attack = Owner.Parameter.AttackPowers.ElementAtOrDefault(Bat.ATTACK_NUMBERS.ATTACK),
			Attributes = AttackAttributes.Thrust
		};

		var attr = new AttackInfo()
		{
			Attack = Owner.GetElementAttackPower(Bat.ATTACK_NUMBERS.ATTACK),
			Attributes = Owner.attributes[0],
		};

		var damageParam = Owner.CreateDamageOperation(target, originalAttr, DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE, 3, 0.8f, attr);
		var hitEffect   = Owner.Effect.CreateHitEffectParameter ();
				
		target.Operator.ExecuteOperations(
				damageParam,
				hitEffect);
		
		Owner.PlayAttrEffect( new[]{originalAttr, attr}, target);

	}
}
