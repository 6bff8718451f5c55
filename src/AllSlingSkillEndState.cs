/*
 * Runs when an all-sling skill ends: it finishes any SlingSkillBase on the player, clears the
 * three sling animator flags, then switches the player to WAIT.
 */
using UnityEngine;

public class AllSlingSkillEndState : State<CharacterBase> {

	public Player Owner {
		get { return (Player)base.Owner; }
	}

	public override void OnEnter () {
		var slingSkill = UnityUtils.GetComponent<SlingSkillBase>(Owner, false);
		if (slingSkill) slingSkill.Finish();

		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("SlingWait"), false);
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("SlingPull"), false);
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("SlingShot"), false);
		Owner.State.Change(Logic_Character_State.STATE.WAIT, true);
	}
}
