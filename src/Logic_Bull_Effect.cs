/*
 * Bull visual effects. It tracks one level-based idle effect that chases the bull, and one running
 * idle effect attached to it. It also plays the collide effect and builds hit effect operations.
 * Starting a new idle effect always ends the previous one first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Logic_Bull_Effect : Logic_Character_Effect
{
	public new Bull Owner
	{
		get { return (Bull)base.Owner; }
	}
	public EffectBase CurrentIdleEffect
	{
		get; private set;
	}
	public EffectBase CurrentIdleRunEffect
	{
		get; private set;
	}
	/// <summary>
	/// The effect paths this character uses, listed for the base class.
	/// </summary>
	protected override IEnumerable<string> UniqueEffects
	{
		get 
		{
			yield return Parameter.Bull_Idle1;
			yield return Parameter.Bull_Idle2;
			yield return Parameter.Bull_Idle3;
			yield return Parameter.Bull_Hit;
			yield return Parameter.Bull_Idle_Run;
			
			yield return Parameter.Bull_Collide;
		}
	}

	/// <summary>
	/// Matches the three cases in BeginIdleEffect: levels 0, 1 and 2 map to Bull_Idle1, 2 and 3.
	/// </summary>
	public int IdleEffectLevels
	{
		get { return 3; }
	}

	public EffectBase BeginIdleEffect(int level)
	{
		EndIdleEffect();
		switch(level){
		case 0:
			CurrentIdleEffect = ActivateEffect(Parameter.Bull_Idle1, Owner.CacheTrans.position);
			break;
		case 1:
			CurrentIdleEffect = ActivateEffect(Parameter.Bull_Idle2, Owner.CacheTrans.position);
			break;
		case 2:
			CurrentIdleEffect = ActivateEffect(Parameter.Bull_Idle3, Owner.CacheTrans.position);
			break;
		}

		// The Chaser keeps the effect on the bull with a 90 degree X rotation. UpdatePosition
		// places it on the bull at once instead of waiting for the next update.
		var chaser = CurrentIdleEffect.GetComponent<Chaser>();
		chaser.Target = Owner.CacheTrans;
		chaser.Rotation = new Vector3(90, 0, 0);
		chaser.UpdatePosition();

		return CurrentIdleEffect;
	}

	public void EndIdleEffect()
	{
		// Uses Unity's object truth test, so an already destroyed effect is skipped.
		if (CurrentIdleEffect) {
			DeactivateEffect(CurrentIdleEffect);
			CurrentIdleEffect = null;
		}
	}

	public EffectBase IdleRunEffect()
	{
		// Created once, parented to the bull with its local transform reset. Later calls replay
		// the same instance.
		if(CurrentIdleRunEffect == null){
			CurrentIdleRunEffect = ActivateEffect(Parameter.Bull_Idle_Run, Vector3.zero);
			CurrentIdleRunEffect.CacheTrans.parent = Owner.CacheTrans;
			CurrentIdleRunEffect.ClearLocal();
		}else{
			CurrentIdleRunEffect.Play();
		}
		return CurrentIdleRunEffect;
	}

	public void Collide()
	{
		ActivateEffectOneShot(Parameter.Bull_Collide);
	}

	public override HitEffectOperation CreateHitEffectParameter()
	{
		// The hit effect names this bull as attacker and uses the Bull_Hit path.
		var op = new HitEffectOperation();
		op.Attacker = Owner;
		op.EffectPath = Parameter.Bull_Hit;
		return op;
	}
}
