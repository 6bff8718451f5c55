/*
 * Resolves a golem charge hit. On entry it raises the Attack animator flag and waits until the
 * ATTACK-tagged animation passes 62%. It then damages the target set through SetAttackTarget,
 * plays the attack sound, returns to WAIT and ends the turn. The target is cleared on exit, so it
 * must be set again before every entry, as GolemChargeAttackOperation does.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class GolemChargeAttackState : StateWithSession
{
	public Golem Owner
	{
		get
		{
			return (Golem)base.Owner;
		}
	}

	private CharacterBase _attackTarget = null;

	public CharacterBase AttackTarget
	{
		get
		{
			return this._attackTarget;
		}
	}

	public void SetAttackTarget(CharacterBase attackTarget)
	{
		this._attackTarget = attackTarget;
	}

	public override void OnEnter()
	{
		//ボスＡＩは攻撃相手が登録されないとこのStateに来ない
		if ( !_attackTarget )
		{
			Debug.Log("GolemChargeAttackState has no attack target!", this);
			Owner.State.Change(Logic_Character_State.STATE.WAIT, true);
			Owner.Operator.ExecuteOperations(new FinishTurnOperation());
			return;
		}

		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Attack"), true);

		YieldInstruction waitForAnimation = UnityUtils.WaitUntil(this, () =>
		{
			AnimatorStateInfo animatorStateInfo = Owner.Animation.AnimatorStateInfo;
			return animatorStateInfo.tagHash == AnimatorHashes.GetHash("ATTACK") 
				&& animatorStateInfo.normalizedTime >= 0.62f;
		});

		InvokeAfterCoroutineWithinSession(waitForAnimation, () =>
		{
			DealDamage(_attackTarget);
			Owner.Sound.AttackSound();
			Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Attack"), false);
			Owner.State.Change(Logic_Character_State.STATE.WAIT, true);
			Owner.Operator.ExecuteOperations(new FinishTurnOperation());
		});
	}

	public override void OnExit()
	{
		_attackTarget = null;
	}

	private void OnCollisionEnter( UnityEngine.Collision collision)
	{
		GolemStone stone = collision.gameObject.GetComponent<GolemStone>();
		if( stone )
		{
			// A stone that touches the golem takes 100 direct damage, through the gimmick's own
			// damage operation.
			stone.Operator.ExecuteOperations(stone.CreateaDamageOperation(Owner, 100));
		}
	}

	private void DealDamage(CharacterBase target)
	{
		// Two damage parts are built. One uses the golem's elemental CHARGE power with its first
		// attribute. The other is a Crush part using the raw CHARGE entry of AttackPowers, which
		// falls back to the default value when the list has no entry at that index.
		List<AttackInfo> attackInfos = new List<AttackInfo>()
		{
			new AttackInfo()
			{
				Attack = Owner.GetElementAttackPower(Golem.ATTACK_NUMBERS.CHARGE),
				Attributes = Owner.attributes[0],
			},
		};

		AttackInfo crushInfo = new AttackInfo()
		{
			Attack = Owner.Parameter.AttackPowers.ElementAtOrDefault(Golem.ATTACK_NUMBERS.CHARGE),
			Attributes = AttackAttributes.Crush,
		};

		DirectDamageOperation damageOpe = Owner.CreateDamageOperation
		(
			target,
			crushInfo,
			DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE,	//DamageFlags
			12,		//PlayerFlickPower
			.8f,	//PlayerFlickTime
			attackInfos.ToArray()
		);

		// The hit effect and attribute effects are set up before the damage operation runs on the
		// target.
		HitEffectOperation hitEffectoperation = Owner.Effect.CreateHitEffectParameter();
		Owner.PlayAttrEffect(attackInfos, target);
		Owner.Effect.AttackEffect(target.CacheTrans.position);

		target.Operator.ExecuteOperations(damageOpe, hitEffectoperation);
	}
}
