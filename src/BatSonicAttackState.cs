/*
 * State for the bat's area sonic attack. It turns toward the target over 0.3 seconds, starts the
 * SonicAttack animation, spawns the sonic effect at the hip after 0.6 seconds, and when the
 * SONIC_ATTACK-tagged animation has fully played, damages every living friendly character inside
 * the bat's fan area. It then clears the flag, returns to WAIT and finishes the turn. OnExit
 * clears the target and stops the camera dolly.
 */
using UnityEngine;
using System.Linq;

public class BatSonicAttackState : State<CharacterBase>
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
		Owner.CameraController.AddTarget(_attackTarget);
		Owner.CameraController.StartDolly();

		if (!_attackTarget)
		{
			Debug.Log("BatSonicAttackState has no attack target!", this);
			Owner.State.Change(Logic_Character_State.STATE.WAIT);
			Owner.Operator.ExecuteOperations(new FinishTurnOperation());
			Owner.CacheAnimator.Play(AnimatorHashes.GetHash("Idle"));
		}
		else
		{
			var waitRotationFinish = Owner.RotateTo(Quaternion.LookRotation(_attackTarget.CacheTrans.position - Owner.CacheTrans.position), 0.3f);
			Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("SonicAttack"), true);
			UnityUtils.InvokeAfterSeconds(this, 0.6f, () => {
				Owner.Effect.SonicAttackEffect(Owner.Hip.position, Owner.transform.forward);
			});
			var waitUntilAnimationFinished = UnityUtils.WaitUntil(this,
				() => {
					var currentState = Owner.Animation.AnimatorStateInfo;
					return (currentState.tagHash == AnimatorHashes.GetHash("SONIC_ATTACK") && currentState.normalizedTime >= 1.0f);
				});
			AIUtil.InvokeAfterCoroutine(this, () => {

				DealDamage();

				Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("SonicAttack"), false);
				Owner.State.Change(Logic_Character_State.STATE.WAIT);
				Owner.Operator.ExecuteOperations(new FinishTurnOperation());
			}, waitUntilAnimationFinished);
		}
	}

	/// <summary>
	/// Stopping the dolly here pairs with StartDolly in OnEnter on every path out of the state.
	/// </summary>
	public override void OnExit()
	{
		_attackTarget = null;
		Owner.CameraController.StopDolly();
	}

	private void DealDamage()
	{
		// Damage goes to every active, living friendly character in the fan area, not only the
		// chosen target; an empty area deals nothing.
		var targets = Owner.FanArea
				.StageObjectsIntersectsWith()
				.GameObjects()
				.Where(go => go.activeInHierarchy)
				.Components<CharacterBase>()
				.Alive()
				.Friends()
				.ToArray();
		
		foreach (var target in targets)
		{
			var originalAttr = new AttackInfo() {
				Attack = Owner.Parameter.AttackPowers.ElementAtOrDefault(Bat.ATTACK_NUMBERS.SONIC_ATTACK),
				Attributes = AttackAttributes.Thrust
			};

			var attr = new AttackInfo()
			{
				Attack = Owner.GetElementAttackPower(Bat.ATTACK_NUMBERS.SONIC_ATTACK),
				Attributes = Owner.attributes[0],
			};

			// Uses slot 2 and, unlike the basic hit, adds DISABLE_COUNTER to the damage flags.
			var damageParam = Owner.CreateDamageOperation(target, originalAttr, 
				DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE | DAMAGE_FLAGS.DISABLE_COUNTER, 3, 0.8f, attr);
			var hitEffect   = Owner.Effect.CreateHitEffectParameter ();
				
			target.Operator.ExecuteOperations(
					damageParam,
					hitEffect);
			
			Owner.PlayAttrEffect( new[]{originalAttr, attr}, target);
		}
	}
}
