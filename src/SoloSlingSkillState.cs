/*
 * Single-player sling-skill state that counts each use for achievements, runs on the owner's skill
 * time, and finishes at once by queuing an end operation.
 */
using UnityEngine;

public class SoloSlingSkillState : SlingSkillStateBase
{
    public override void OnEnter()
    {
        // used mission setting : sling
        Singleton<BattleManager>.I.achievementParams.SlingSkillNum++;
        base.OnEnter();
    }

    protected override bool IsExpired
    {
        // Expires once the remaining skill time is zero or below.
        get { return Owner.Status.SkillTime <= 0f; }
    }

    protected override bool ContinueWhilePulling
    {
        get { return true; }
    }

    protected override void TickTimer()
    {
        Owner.Status.TickSkillTime();
    }

    protected override bool TryFinish()
    {
        Owner.Operator.ExecuteOperations(new PlayerSlingSkillEndOperation());
        return true;
    }
}
