using System.Linq;
using UnityEngine;

/// <summary>
/// The tail counter: the monster swings its tail at the targets that hit it from behind, each
/// takes the tail's damage (plus its element part) and is knocked away, then the turn ends.
/// Subclasses give the powers, the knock-back and what plays at the start and end.
/// </summary>
public abstract class TailAttackStateBase : State<CharacterBase>
{
	const float DEAL_DAMAGE_DELAY = 0.5f;
	const float FINISH_DELAY = 1.0f;

	/// <summary>
	/// Set by the operation before the state is entered.
	/// </summary>
	public CharacterBase[] Targets;

	public Monster Owner { get { return (Monster)base.Owner; } }

	protected abstract int TailAttackPower { get; }
	protected abstract int TailElementAttackPower { get; }
	protected abstract float KnockBackSpeed { get; }
	protected abstract float KnockBackDuration { get; }

	protected virtual void OnTailAttackStart() { }
	protected virtual void OnTailAttackEnd() { }

	/// <summary>
	/// The element part of the hit: the tail's element power in the monster's own attribute.
	/// </summary>
	protected virtual AttackInfo[] GetTailAttackElem()
	{
		return new AttackInfo[]
		{
			new AttackInfo { Attack = TailElementAttackPower, Attributes = Owner.attributes[0] }
		};
	}

	public override void OnEnter()
	{
		Owner.FreezeRigidbody();
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("TailAttack"), true);
		OnTailAttackStart();

		UnityUtils.InvokeAfterSeconds(this, DEAL_DAMAGE_DELAY, () =>
		{
			foreach (var target in (Targets ?? new CharacterBase[0]).Where(t => t && !t.IsDead))
			{
				DealDamage(target);
			}
			UnityUtils.InvokeAfterSeconds(this, FINISH_DELAY, () =>
			{
				Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("TailAttack"), false);
				OnTailAttackEnd();
				Owner.State.Change(Logic_Character_State.STATE.WAIT);
				Owner.Operator.ExecuteOperations(new FinishTurnOperation());
			});
		});
	}

	public override void OnExit()
	{
		Targets = null;
		Owner.UnfreezeRigidbody();
	}

	void DealDamage(CharacterBase target)
	{
		var attack = new AttackInfo { Attack = TailAttackPower };
		var elements = GetTailAttackElem();
		var damage = Owner.CreateDamageOperation(target, attack, DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE, KnockBackSpeed, KnockBackDuration, elements);
		target.Operator.ExecuteOperations(damage, Owner.Effect.CreateHitEffectParameter());
		Owner.PlayAttrEffect(new[] { attack }.Concat(elements), target);
	}
}
