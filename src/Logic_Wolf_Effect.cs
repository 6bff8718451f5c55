/*
 * Plays the wolf's visual effects: each virtual hook activates one effect key at an anchor on the
 * owner, and the fire wolf overrides the hooks with its own keys. UniqueEffects yields the six
 * base keys.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Logic_Wolf_Effect : Logic_Character_Effect {
	/// <summary>
	/// Hides the base Owner behind a Wolf cast, which throws InvalidCastException for any other
	/// character.
	/// </summary>
	public Wolf Owner { get { return (Wolf)base.Owner; } }
	
	protected override IEnumerable<string> UniqueEffects {
		get {
			yield return Parameter.WOLF_WALL_REFLECT;
			yield return Parameter.WOLF_CHARGE_WAIT;
			yield return Parameter.WOLF_CORE_REVIVAL;
			yield return Parameter.WOLF_CHARGE_START;
			yield return Parameter.WOLF_BITE;
			yield return Parameter.WOLF_HOWL;
		}
	}
	
	public virtual void BeginWallRefrect() {
		var effect = ActivateEffect(Parameter.WOLF_WALL_REFLECT, Owner.Root.position, true);
	}
	
	public virtual void BeginChargeWait() {
		// The anchor is the head position with half its height passed to MergeY, the same anchor
		// BeginBite uses.
		var effect = ActivateEffect(Parameter.WOLF_CHARGE_WAIT, Owner.Head.position.MergeY(Owner.Head.position.y/2), true);
	}
	
	public virtual void BeginCoreRevival() {
		var effect = ActivateEffect(Parameter.WOLF_CORE_REVIVAL, Owner.Root.position, true);
	}
	
	public virtual void BeginChargeStart() {
		var effect = ActivateEffect(Parameter.WOLF_CHARGE_START, Owner.Root.position, true);
	}
	
	public virtual void BeginBite() {
		var effect = ActivateEffect(Parameter.WOLF_BITE, Owner.Head.position.MergeY(Owner.Head.position.y/2), true);
	}
	
	public virtual void BeginRecovery() {
		ActivateEffectOneShot(Parameter.CONTINUE_RECOVER);
	}
	
	public virtual void PlayHowl() {
		ActivateEffect(Parameter.WOLF_HOWL, Owner.CacheTrans.position.ProjectOnPlane(Vector3.up), true);
	}
}
