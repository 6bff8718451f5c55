/*
 * Drives the Undead Knight's visual effects. UniqueEffects lists the effect keys for the base
 * effect class, and Init wraps three of them in reusable sessions. AttackEffect and
 * RessurectEffect fire one-shot effects. For the gold variant, Init also attaches an extra effect
 * to the owner. Init must run before CoreEffect or CoreBreakEffect are used. OnDisable ends the
 * core session and destroys the gold effect object.
 */
using System.Collections.Generic;
using UnityEngine;

public class Logic_UndeadKnight_Effect : Logic_Character_Effect
{
	public EffectSession RunningTrailEffect { get; private set; }
	public EffectSession CoreEffect { get; private set; }
	public EffectSession CoreBreakEffect { get; private set; }
	public EffectBase GoldEffect { get; private set; }

	/// <summary>
	/// Each key that this class plays as a one-shot or wraps in an EffectSession appears in this
	/// list.
	/// </summary>
	protected override IEnumerable<string> UniqueEffects
	{
		get
		{
			yield return Parameter.Skelton_Hit;
			yield return Parameter.Skelton_Gost;
			yield return Parameter.Skelton_Run;
			yield return Parameter.UndeadKnight_Ressurect;
			yield return Parameter.UndeadKnight_Die;
			yield return Parameter.UndeadKnight_AttackMoji;
			yield return Parameter.UndeadKnight_CoreBreak;
		}
	}

	/// <summary>
	/// Both one-shots play at the same world position, which the attack state passes as the
	/// target's position.
	/// </summary>
	public void AttackEffect ( Vector3 position )
	{
		ActivateEffectOneShot ( Parameter.Skelton_Hit, position );
		ActivateEffectOneShot ( Parameter.UndeadKnight_AttackMoji, position );
	}

	public override void Init ( CharacterParameter characterParameter )
	{
		base.Init ( characterParameter );
		RunningTrailEffect = new EffectSession ( this, Parameter.Skelton_Run );
		CoreEffect = new EffectSession ( this, Parameter.Skelton_Gost );
		CoreBreakEffect = new EffectSession ( this, Parameter.UndeadKnight_CoreBreak );

		// The gold effect is parented to the owner at 0.75 units up in local space, so it moves
		// with the knight, and a local scale of one keeps it at the parent's scale.
		if ( characterParameter.CharaType == CHARA_TYPE.GOLD_UNDEAD_KNIGHT ) {
			var effect = Singleton<EffectManager>.I.CreateEffect ( Singleton<EffectManager>.I.EffectParam.Gold_UndeadKnight_GoldEffect, Vector3.zero );
			effect.CacheTrans.parent = Owner.CacheTrans;
			effect.CacheTrans.localPosition = Vector3.up * 0.75f;
			effect.CacheTrans.localScale = Vector3.one;
			GoldEffect = effect;
		}
	}

	/// <summary>
	/// Returns the one-shot's YieldInstruction so a caller can wait on it.
	/// </summary>
	public YieldInstruction RessurectEffect ()
	{
		return ActivateEffectOneShot ( Parameter.UndeadKnight_Ressurect );
	}

	void OnDisable ()
	{
		if ( CoreEffect != null ) {
			CoreEffect.End ();
		}

		// The gold effect is not a session, so it is removed by destroying its game object rather
		// than by calling End.
		if(GoldEffect != null){
			GameObject.Destroy ( GoldEffect.gameObject );
		}
	}
}
