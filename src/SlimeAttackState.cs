/*
 * Plays the slime's attack and applies its damage when the state is left. OnEnter sets the
 * animator's Attack flag and waits, within the session, until the ATTACK-tagged state is at least
 * half played, then requests a state change and turn end. OnExit deals damage and plays the attack
 * sound, then clears the flag and target. The damage is a normal charge hit with optional poison,
 * or for SLIME_KNIGHT a Gravity percent hit with its own knock-back.
 */
using System.Linq;
using UnityEngine;

public class SlimeAttackState : StateWithSession
{
	private CharacterBase _attackTarget;

	public Slime Owner => (Slime)base.Owner;

	public CharacterBase AttackTarget => _attackTarget;

	public void SetAttackTarget(CharacterBase attackTarget)
	{
		_attackTarget = attackTarget;
	}

	public override void OnEnter()
	{
		base.OnEnter();
		// The implicit bool test fails for null and, for Unity objects, also for destroyed
		// targets.
		if (!_attackTarget)
		{
			Debug.Log("SlimeAttackState has no attack target!", this);
			Owner.Operator.ExecuteOperations(new CharacterStateOperation(), new FinishTurnOperation());
			return;
		}
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Attack"), true);
		// normalizedTime >= 0.5 means the attack clip is at least halfway through.
		InvokeAfterCoroutineWithinSession(UnityUtils.WaitUntil(this, () => Owner.Animation.AnimatorStateInfo.tagHash == AnimatorHashes.GetHash("ATTACK") && Owner.Animation.AnimatorStateInfo.normalizedTime >= 0.5f), delegate
		{
			Owner.Operator.ExecuteOperations(new CharacterStateOperation(), new FinishTurnOperation());
		});
	}

	public override void OnExit()
	{
		// Damage lands on exit, after the state change requested at the half mark, and is skipped
		// when no target is set.
		if (_attackTarget)
		{
			DealDamage(_attackTarget);
			Owner.Sound.AttackSE();
		}
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Attack"), false);
		_attackTarget = null;
		base.OnExit();
	}

	private void DealDamage(CharacterBase target)
	{
		AttackInfo attackInfo = new AttackInfo
		{
			Attack = Owner.Parameter.AttackPowers.ElementAtOrDefault(Slime.ATTACK_NUMBERS.CHARGE)
		};
		AttackInfo attackParam = new AttackInfo
		{
			Attack = Owner.GetElementAttackPower(Slime.ATTACK_NUMBERS.CHARGE),
			Attributes = Owner.attributes[0]
		};
		if (Owner.attributes[0] == AttackAttributes.None)
		{
			HitEffectOperation op = Owner.Effect.CreateHitEffectParameter();
			target.Operator.ExecuteOperations(op);
		}
		else
		{
			Owner.PlayAttrEffect(new AttackInfo[2] { attackInfo, attackParam }, target);
		}
		// Knights still get the hit effect above but skip the normal damage and poison.
		if (Owner.CharacterType == CHARA_TYPE.SLIME_KNIGHT)
		{
			PercentDamage(target);
			return;
		}
		DirectDamageOperation directDamageOperation = Owner.CreateDamageOperation(target, attackInfo, DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE, 3f, 0.8f, attackParam);
		target.Operator.ExecuteOperations(directDamageOperation);
		// Poison here uses fixed values, type 1 with damage 7 for 2 turns, unlike the queen's
		// table-driven poison.
		if (Owner.PoisonFlg)
		{
			Operator @operator = target.Operator;
			Operation[] operations = new Operation[1];
			ToBePosionStatusOperation toBePosionStatusOperation = new ToBePosionStatusOperation();
			toBePosionStatusOperation.type = 1;
			toBePosionStatusOperation.damage = 7f;
			toBePosionStatusOperation.turn_count = 2;
			operations[0] = toBePosionStatusOperation;
			@operator.ExecuteOperations(operations);
		}
	}

	private void PercentDamage(CharacterBase target)
	{
		// Stored as hundredths, e.g. 150 becomes a knock-back speed of 1.5.
		float knockBackSpeed = Owner.GetParameter(Slime.ATTACK_NUMBERS.KNOCK_BACK_SPEED, 0) / 100f;
		float knockBackDuration = Owner.GetParameter(Slime.ATTACK_NUMBERS.KNOCK_BACK_DURATION, 0) / 100f;
		AttackInfo attack = new AttackInfo
		{
			Attack = Owner.Parameter.AttackPowers.ElementAtOrDefault(Slime.ATTACK_NUMBERS.CHARGE),
			Attributes = AttackAttributes.Gravity,
			AttackAttributesValue = Owner.PercentRate()
		};
		// Unlike the normal hit, no element attackParam is passed.
		DirectDamageOperation directDamageOperation = Owner.CreateDamageOperation(target, attack, DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE, knockBackSpeed, knockBackDuration, null);
		target.Operator.ExecuteOperations(directDamageOperation);
	}
}
