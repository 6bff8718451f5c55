/*
 * Breath attack state for the dark mini dragon, timed like the blue one. 0.15 seconds after the
 * BREATH_ATTACK tagged state begins, each active opponent inside a hidden fan gets a dark breath
 * effect, and damage arrives through the effect's callback. A second wait ends the state at 90
 * percent of the animation.
 */
using System.Linq;
using UnityEngine;

public class MiniDragonBreathAttackDarkState : State<CharacterBase>
{
	private FanArea _fanArea;

	public MiniDragon Owner { get { return (MiniDragon)base.Owner; } }

	public override void OnEnter()
	{
		Owner.Effect.BreathWaitEffect.End();
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("BreathStart"), false);
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("BreathAttack"), true);

		var breathtCondition = UnityUtils.WaitUntil(this, () => Owner.CacheAnimator.GetCurrentAnimatorStateInfo(0).tagHash == AnimatorHashes.GetHash("BREATH_ATTACK"));
		UnityUtils.InvokeAfterCoroutine(this, breathtCondition, () =>
		{
			// タイミングを見てブレスエフェクト再生＋ダメージ
			UnityUtils.InvokeAfterSeconds(this,
				0.15f,
				() =>
				{
					// The fan built in Start is the only hit test. Each target gets its own
					// effect, and DealDamage runs when BreathDarkEffect calls back with that
					// target.
					var targets = AIUtil.StageObjectsIntersectsWith(_fanArea).OfType<CharacterBase>()
										.Where(c => c.gameObject.activeInHierarchy)
										.Where(c => c.PlayerType != Owner.PlayerType);
					foreach (var target in targets)
					{
						Owner.Effect.BreathDarkEffect(Owner.Mouth.position, Owner.Mouth.forward, target, t => DealDamage(t));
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
		// The fan spans 45 degrees and stays hidden. Its radius is 6 for KING_MINI_DRAGON_DARK and
		// 4 otherwise.
		_fanArea = AIUtil.CreateFanArea(Owner, false);
		_fanArea.CentralAngle = 45f;
		_fanArea.Radius = GetFanAreaRadius();
		_fanArea.Color = new Color(1f, 0f, 0f, 0.5f);
		_fanArea.Hide();
	}

	private float GetFanAreaRadius()
	{
		switch (Owner.CharacterType)
		{
			case CHARA_TYPE.MINI_DRAGON_DARK:
				return 4f;
			case CHARA_TYPE.KING_MINI_DRAGON_DARK:
				return 6f;
			default:
				return 4f;
		}
	}

	private void DealDamage(CharacterBase target)
	{
		// A single gravity hit from slot BREATH, carrying GravityAttackRate (that slot divided by
		// 100) as its attribute value. Unlike the blue breath, it has no element hit, zero typeDam
		// and duration, and no DISABLE_COUNTER.
		var basic_attack = new AttackInfo
		{
			Attack = Owner.Parameter.AttackPowers.ElementAtOrDefault(MiniDragon.ATTACK_NUMBERS.BREATH),
			Attributes = AttackAttributes.Gravity,
			AttackAttributesValue = Owner.GravityAttackRate(),
		};
		var flags = DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE;
		var typeDam = 0f;
		var dam_seconds = 0f;
		var operation = Owner.CreateDamageOperation(target, basic_attack, flags, typeDam, dam_seconds, null);
		target.Operator.ExecuteOperations(operation);
	}
}
