/*
 * Provides the bat's visual effects. It hands the base class the names of every effect it uses and
 * starts a looping idle effect that follows the bat. The play methods spawn named effects at given
 * positions, some returning the instance. The idle session is ended whenever the component is
 * disabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class Logic_Bat_Effect : Logic_Character_Effect
{
	public Bat Owner
	{
		get { return (Bat)base.Owner; }
	}

	public EffectSession IdleEffect { get; private set; }

	protected override IEnumerable<string> UniqueEffects
	{
		get
		{
			yield return Parameter.Bat_Idle;
			yield return Parameter.Bat_Damage;
			yield return Parameter.Bat_Sp_Attack;
			yield return Parameter.Bat_Sonic_Attack;
			yield return Parameter.Bat_Cure;
			yield return Parameter.Bat_Die;
			yield return Parameter.Bat_Drain_Attack;
			yield return Parameter.Bat_SpDrain;
			yield return Parameter.Bat_ComboDrain;
		}
	}

	public override void Init(CharacterParameter parameter)
	{
		base.Init(parameter);

		// The idle session begins at Init, and its Chaser is retargeted to the bat so the effect
		// follows it.
		IdleEffect = new EffectSession(this, Parameter.Bat_Idle);
		IdleEffect.Begin();
		IdleEffect.EffectInstance.GetComponent<Chaser>().ChangeTarget(Owner.CacheTrans);
	}

	public void CureEffect(Vector3 position)
	{
		ActivateEffect(Parameter.Bat_Cure, position);
	}

	public void SpAttackEffect()
	{
		ActivateEffectOneShot(Parameter.Bat_Sp_Attack);
	}

	public void SonicAttackEffect(Vector3 position, Vector3 direction)
	{
		var effect = ActivateEffect(Parameter.Bat_Sonic_Attack, position);
		// Euler(0,0,0) is the identity, so the effect simply faces the given direction.
		effect.transform.rotation = Quaternion.Euler(0, 0, 0)* Quaternion.LookRotation(direction);
	}

	public EffectBase PlayDrainAttack(Vector3 _pos)
	{
		return ActivateEffect(Parameter.Bat_Drain_Attack, _pos);
	}

	public EffectBase PlayDrainSkill(Vector3 _pos)
	{
		return ActivateEffect(Parameter.Bat_SpDrain, _pos);
	}

	public EffectBase PlayDrainCombo(Vector3 _pos)
	{
		return ActivateEffect(Parameter.Bat_ComboDrain, _pos);
	}

	public void DamageEffect()
	{
		ActivateEffectOneShot(Parameter.Bat_Damage);
	}

	public void DieEffect()
	{
		ActivateEffect(Parameter.Bat_Die, Owner.CacheTrans.position);
	}

	private void OnDisable()
	{
		// The null check covers a disable that happens before Init has created the session.
		if (IdleEffect != null) IdleEffect.End();
	}
}
