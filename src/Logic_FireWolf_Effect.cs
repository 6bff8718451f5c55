/*
 * Swaps every positioned wolf effect for its fire variant and keeps the base class's anchors: the
 * root, the head with half its height passed to MergeY, or the plane-projected position for the
 * howl.
 */
using UnityEngine;

public class Logic_FireWolf_Effect : Logic_Wolf_Effect {
	public override void BeginWallRefrect() {
		var effect = ActivateEffect(Parameter.WOLF_FIRE_WALL_REFLECT, Owner.Root.position, true);
	}

	public override void BeginChargeWait() {
		var effect = ActivateEffect(Parameter.WOLF_FIRE_CHARGE_WAIT, Owner.Head.position.MergeY(Owner.Head.position.y/2), true);
	}

	public override void BeginCoreRevival() {
		var effect = ActivateEffect(Parameter.WOLF_FIRE_CORE_REVIVAL, Owner.Root.position, true);
	}

	public override void BeginChargeStart() {
		var effect = ActivateEffect(Parameter.WOLF_FIRE_CHARGE_START, Owner.Root.position, true);
	}

	public override void BeginBite() {
		var effect = ActivateEffect(Parameter.WOLF_FIRE_BITE, Owner.Head.position.MergeY(Owner.Head.position.y/2), true);
	}

	public override void BeginRecovery() {
		// Recovery has no fire variant and plays the same one-shot key as the base class.
		ActivateEffectOneShot(Parameter.CONTINUE_RECOVER);
	}

	public override void PlayHowl() {
		ActivateEffect(Parameter.WOLF_FIRE_HOWL, Owner.CacheTrans.position.ProjectOnPlane(Vector3.up), true);
	}
}
