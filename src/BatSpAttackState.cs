/*
 * Runs the bat's special attack and can drain the target's HP back to the bat. SetAttackTarget
 * must be called before entering; without a live target the state goes straight back to WAIT and
 * ends the turn. Otherwise it raises the SpAttack animator flag and waits until the animator state
 * tagged SP_ATTACK is halfway through. Then it applies damage, lowers the flag, returns to WAIT
 * and finishes the turn. SpAttackMode is a bit mask: 0x1 heals the bat from the damage dealt, 0x2
 * adds special-skill damage and 0x4 adds combo reduction.
 */
using System;
using System.Linq;
using UnityEngine;

public class BatSpAttackState : State<CharacterBase>
{
	public int SpAttackMode;

	private CharacterBase _attackTarget;

	public Bat Owner
	{
		get { return (Bat)base.Owner; }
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
		// Unity's bool test on a component catches both a null target and a destroyed one.
		if (!_attackTarget)
		{
			Debug.Log("BatSpAttackState has no attack target!", this);

			Owner.State.Change(Logic_Character_State.STATE.WAIT, true);
			Owner.Operator.ExecuteOperations(new FinishTurnOperation());
			Owner.CacheAnimator.Play(AnimatorHashes.GetHash("Idle"));
			return;
		}

		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("SpAttack"), true);

		var wait = UnityUtils.WaitUntil(this, () =>
		{
			// The damage waits for the SP_ATTACK-tagged state to reach normalizedTime 0.5, so the
			// hit lands mid-animation rather than when the flag is set.
			var info = Owner.Animation.AnimatorStateInfo;
			return info.tagHash == AnimatorHashes.GetHash("SP_ATTACK") && info.normalizedTime >= 0.5f;
		});

		AIUtil.InvokeAfterCoroutine(this, () =>
		{
			DealDamageAndCure(_attackTarget);
			Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("SpAttack"), false);
			Owner.State.Change(Logic_Character_State.STATE.WAIT, true);
			Owner.Operator.ExecuteOperations(new FinishTurnOperation());
		}, wait);

		// 0x6 tests the skill and combo bits together. The drain-attack effect plays after a 0.5 s
		// delay, while the skill and combo effects play immediately.
		if ((SpAttackMode & 0x6) != 0)
		{
			UnityUtils.InvokeAfterSeconds(this, 0.5f, () => Owner.Effect.PlayDrainAttack(_attackTarget.CacheTrans.position));
			if ((SpAttackMode & 0x2) != 0)
			{
				Owner.Effect.PlayDrainSkill(_attackTarget.CacheTrans.position);
			}
			if ((SpAttackMode & 0x4) != 0)
			{
				Owner.Effect.PlayDrainCombo(_attackTarget.CacheTrans.position);
			}
		}
	}

	public override void OnExit()
	{
		_attackTarget = null;
	}

	private void DealDamageAndCure(CharacterBase target)
	{
		// ElementAtOrDefault gives 0 attack when AttackPowers has no SP_ATTACK slot. atkParam is
		// created lazily only when a combo or skill bit needs it.
		var batAttack = new AttackInfo {Attack = Owner.Parameter.AttackPowers.ElementAtOrDefault(DrainBat.ATTACK_NUMBERS_EX.SP_ATTACK), Attributes = AttackAttributes.Thrust};

		if ((SpAttackMode & 0x4) != 0)
		{
			if (batAttack.atkParam == null)
				batAttack.atkParam = new AttackParam();
			batAttack.atkParam.decreaseCombo = Owner.GetParameter(DrainBat.ATTACK_NUMBERS_EX.SP_COMBO_DAMAGE, 2);
			batAttack.atkParam.decreaseComboRate = Owner.GetParameter(DrainBat.ATTACK_NUMBERS_EX.SP_COMBO_DAMAGE_RATE, 10);
		}

		var batElementAttack = new AttackInfo {Attack = Owner.GetElementAttackPower(DrainBat.ATTACK_NUMBERS_EX.SP_ATTACK), Attributes = Owner.attributes[0]};

		if ((SpAttackMode & 0x2) != 0)
		{
			if (batAttack.atkParam == null)
				batAttack.atkParam = new AttackParam();
			batAttack.atkParam.spDamage = Owner.GetParameter(DrainBat.ATTACK_NUMBERS_EX.SP_SKILL_DAMAGE, 10);
		}

		// The operation is built before the heal and run on the target only afterwards, so the
		// heal reads its Damage while the target's HP is still untouched.
		var damageOperation = Owner.CreateDamageOperation(
			target, batAttack, DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE,
			3f, 0.8f, batElementAttack);

		if ((SpAttackMode & 0x1) != 0)
		{
			// Damage is clamped to DamageUtils.MAX_DAMAGE before the int cast.
			var damage = (int)Math.Min(damageOperation.Damage, DamageUtils.MAX_DAMAGE);

			var recoverValue = DealRecover(target, damage);
			Owner.Operator.ExecuteOperations(Owner.CreateRecoverOperation(recoverValue));
			Owner.Effect.CureEffect(Owner.CacheTrans.position);
		}

		var hitEffect = Owner.Effect.CreateHitEffectParameter();
		target.Operator.ExecuteOperations(damageOperation, hitEffect);
		Owner.PlayAttrEffect(new[] { batAttack, batElementAttack }, target);
	}

	/// <summary>
	/// The heal equals the target's remaining HP when that is below the damage. Otherwise it is the
	/// damage scaled by CURE_RATE/ATTACK. For example, HP 15 with damage 40 gives 15, while HP 100,
	/// damage 40, CURE_RATE 30 and ATTACK 60 give 40 × 0.5 = 20.
	/// </summary>
	private int DealRecover(CharacterBase target, int damage)
	{
		var current = target.Status.HP;
		if (current < damage)
			return current;

		var rate = (float) Owner.Parameter.AttackPowers.ElementAtOrDefault(DrainBat.ATTACK_NUMBERS_EX.CURE_RATE) / Owner.Parameter.AttackPowers.ElementAtOrDefault(DrainBat.ATTACK_NUMBERS_EX.ATTACK);
		return Mathf.RoundToInt(damage * rate);
	}
}
