/*
 * Specializes the shared rush attack for the Minotaur. These overrides supply the run speed,
 * animation, effects, sound and damage used by RushAttackStateBase. Mini Minotaurs rush at speed
 * 50 and all others at 30. Each hit deals CHARGE power as thrust plus an elemental part, and
 * exiting returns the animator to Guard_Idle.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MinotaurChargeAttackState : RushAttackStateBase
{
	public Minotaur Owner
	{
		get
		{
			return (Minotaur)base.Owner;
		}
	}

	protected override float MOVE_SPEED
	{
		get
		{
			if (this.Owner.MonsterType == Monster.MONSTER_TYPE.MINI)
			{
				return 50f;
			}
			return 30f;
		}
	}

	protected override void AttackSE()
	{
		this.Owner.Sound.AttackSE();
	}

	protected override void BeginRun()
	{
		this.Owner.Animation.PlayAttack();
		this.Owner.CacheAnimator.Play(AnimatorHashes.GetHash("Charge_Attack"));
		this.Owner.Effect.ChargeEffect.Begin();
	}

	protected override void EndRun()
	{
		this.Owner.Animation.StopAttack();
	}

	protected override void CollideEffect()
	{
		this.Owner.Effect.Collide();
	}

	protected override void DealDamage(StageObjectBase chara)
	{
		List<AttackInfo> list = new List<AttackInfo>();
		AttackInfo attackInfo = new AttackInfo
		{
			Attack = this.Owner.Parameter.AttackPowers.ElementAtOrDefault(Minotaur.ATTACK_NUMBERS.CHARGE),
			Attributes = AttackAttributes.Thrust
		};
		AttackInfo elementAttack = new AttackInfo
		{
			Attack = this.Owner.GetElementAttackPower(Minotaur.ATTACK_NUMBERS.CHARGE),
			Attributes = this.Owner.attributes[0]
		};
		list.Add(elementAttack);
		// The thrust part is the main attack, and the element part is passed as the extra attack
		// list.
		DirectDamageOperation operation = this.Owner.CreateDamageOperation(chara, attackInfo, DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE, 3f, 1f, list.ToArray());
		HitEffectOperation hitEffectOperation = this.Owner.Effect.CreateHitEffectParameter();
		// Attribute effects play before the damage operations run, and only the element part is
		// passed to them.
		this.Owner.PlayAttrEffect(list, (CharacterBase)chara);
		chara.Operator.ExecuteOperations(new Operation[]
		{
			operation,
			hitEffectOperation
		});
	}

	public override void OnExit()
	{
		base.OnExit();
		// Guard_Idle is played on exit because the AI chooses a charge only while guarding.
		this.Owner.CacheAnimator.Play(AnimatorHashes.GetHash("Guard_Idle"));
	}
}
