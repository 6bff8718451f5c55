/*
 * Breath attack state for the blue mini dragon. OnEnter starts two animator waits at once. The
 * first fires the effect and damage 0.15 seconds after the BREATH_ATTACK tagged state begins. The
 * second, once that state is 90 percent through, clears the flag, returns to WAIT and finishes the
 * turn. Targets come from a sphere cast along the owner's ray.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MiniDragonBreathAttackBlueState : State<CharacterBase>
{
	private const float BREATH_RANGE = 100.0f;

	public MiniDragon Owner { get { return (MiniDragon)base.Owner; } }

	public override void OnEnter()
	{
		Owner.Effect.BreathWaitEffect.End();
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("BreathStart"), false);
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("BreathAttack"), true);

		// Both waits start here and run side by side. They rely on the BreathAttack flag, set just
		// above, moving the animator into the tagged state.
		var breathtCondition = UnityUtils.WaitUntil(this, () => Owner.CacheAnimator.GetCurrentAnimatorStateInfo(0).tagHash == AnimatorHashes.GetHash("BREATH_ATTACK"));
		UnityUtils.InvokeAfterCoroutine(this, breathtCondition, () =>
		{
			// タイミングを見てブレスエフェクト再生＋ダメージ
			UnityUtils.InvokeAfterSeconds(this,
				0.15f,
				() =>
				{
					Owner.Effect.BreathBlueEffect(Owner.Mouth.position, Owner.Mouth.forward);
					var targets = GetTargets();
					foreach (var target in targets)
					{
						DealDamage(target);
					}
				});
		});

		var completeCondition = UnityUtils.WaitUntil(this, () =>
		{
			var state = Owner.CacheAnimator.GetCurrentAnimatorStateInfo(0);
			return state.tagHash == AnimatorHashes.GetHash("BREATH_ATTACK") && state.normalizedTime >= 0.9f;
		});
		UnityUtils.InvokeAfterCoroutine(this, completeCondition, () =>
		{
			Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("BreathAttack"), false);
			Owner.State.Change(Logic_Character_State.STATE.WAIT, true);
			Owner.Operator.ExecuteOperations(new FinishTurnOperation());
		});
	}

	private void Start()
	{
	}

	private void DealDamage(CharacterBase target)
	{
		// Two hits go in one damage operation: a Blow hit from slot BREATH, and an element hit
		// from GetElementAttackPower with the owner's first attribute. Both feed the attribute
		// effect.
		var basic_attack = new AttackInfo
		{
			Attack = Owner.Parameter.AttackPowers.ElementAtOrDefault(MiniDragon.ATTACK_NUMBERS.BREATH),
			Attributes = AttackAttributes.Blow,
		};
		var element_attack = new AttackInfo
		{
			Attack = Owner.GetElementAttackPower(MiniDragon.ATTACK_NUMBERS.BREATH),
			Attributes = Owner.attributes[0],
		};
		var flags = DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE | DAMAGE_FLAGS.DISABLE_COUNTER;
		var typeDam = 3f;
		var dam_seconds = 0.8f;
		var operation = Owner.CreateDamageOperation(target, basic_attack, flags, typeDam, dam_seconds, new[] { element_attack });
		target.Operator.ExecuteOperations(operation);

		Owner.PlayAttrEffect(new[] { basic_attack, element_attack }, target);
	}

	private IEnumerable<CharacterBase> GetTargets()
	{
		var ray = Owner.GetRay();
		// SphereCastAll runs once here, and the filters run when the caller enumerates. Only
		// active characters of another player type count, compared on squared distance, so 100
		// means 10 units: a target 8 units away gives 64 and is hit, while one 11 units away gives
		// 121 and is not.
		var targets = Physics.SphereCastAll(ray, Owner.Radius)
							 .Select(hit => new { hit, chara = hit.collider.GetComponent<CharacterBase>() })
							 .Where(a => a.chara != null)
							 .Where(a => a.chara.gameObject.activeInHierarchy)
							 .Where(a => a.chara.PlayerType != Owner.PlayerType)
							 .Select(a => new { a, distance = (a.chara.CacheTrans.position - Owner.CacheTrans.position).sqrMagnitude })
							 .Where(a => a.distance <= BREATH_RANGE)
							 .Select(a => a.a.chara);
		return targets;
	}
}
