using UnityEngine;

/// <summary>
/// Ends the player's solo sling skill: the skill finishes, spending the skill points it turned into
/// time, the sling animation flags are reset and the turn ends, as after a normal attack.
/// </summary>
public class SlingSkillEndState : State<CharacterBase> {

	public Player Owner {
		get { return (Player)base.Owner; }
	}

	public override void OnEnter () {
		var ss = UnityUtils.GetComponent<SlingSkillBase>(Owner, false);
		if (ss) ss.Finish();
		Owner.Status.ConsumeSkillPoint(Owner.Status.SkillPoint, true);

		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("SlingWait"), false);
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("SlingPull"), false);
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("SlingShot"), false);
		Owner.Operator.ExecuteOperations(new CharacterStateOperation(), new FinishTurnOperation());
	}
}
