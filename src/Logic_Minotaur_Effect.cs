/*
 * Manages the minotaur's visual effects. It has three continuous sessions, of which only the idle
 * one is begun at Init, and one-shot effects placed at the shield, head, axe or body position
 * taken at the moment of the call.
 */
using System.Collections.Generic;

/// <summary>
/// The minotaur's effects: its idle aura (a fiercer one once enraged), the charge trail, the
/// guard spark, the hit on collision, the dark attack and its death.
/// </summary>
public class Logic_Minotaur_Effect : Logic_Character_Effect
{
	const string IDLE = "Effects/Enemy/Minotaur/Idle";
	const string RAGE_IDLE = "Effects/Enemy/Minotaur/RageIdle";
	const string CHARGE = "Effects/Enemy/Minotaur/Charge";
	const string GUARD = "Effects/Enemy/Minotaur/Guard";
	const string COLLIDE = "Effects/Enemy/Minotaur/Collide";
	const string DARK_ATTACK = "Effects/Enemy/Minotaur/DarkAttack";
	const string DIE = "Effects/Enemy/Minotaur/Die";

	/// <summary>
	/// Casts the base owner, so it throws InvalidCastException when the owner is not a Minotaur.
	/// </summary>
	public new Minotaur Owner { get { return (Minotaur)base.Owner; } }

	public EffectSession IdleEffect { get; private set; }
	public EffectSession RageIdleEffect { get; private set; }
	public EffectSession ChargeEffect { get; private set; }

	/// <summary>
	/// Yields all seven effect paths this class uses to the base class, one by one, in a fixed
	/// order.
	/// </summary>
	protected override IEnumerable<string> UniqueEffects
	{
		get
		{
			yield return IDLE;
			yield return RAGE_IDLE;
			yield return CHARGE;
			yield return GUARD;
			yield return COLLIDE;
			yield return DARK_ATTACK;
			yield return DIE;
		}
	}

	public override void Init(CharacterParameter parameter)
	{
		base.Init(parameter);
		IdleEffect = new EffectSession(this, IDLE);
		RageIdleEffect = new EffectSession(this, RAGE_IDLE);
		// RageIdleEffect and ChargeEffect are only created here; other code must call Begin on
		// them before they show.
		ChargeEffect = new EffectSession(this, CHARGE);
		IdleEffect.Begin();
	}

	public void GuardEffect() { ActivateEffectOneShot(GUARD, Owner.Shield.position); }

	public void Collide() { ActivateEffectOneShot(COLLIDE, Owner.Head.position); }

	public void DarkAttack() { ActivateEffectOneShot(DARK_ATTACK, Owner.Axe.position); }

	public void DieEffect() { ActivateEffectOneShot(DIE, Owner.CacheTrans.position); }
}
