/*
 * Runs the sticky frog's gel attack in one pass. OnEnter halts the body and starts a coroutine
 * that plays the attack animation, waits 0.8 seconds, hands the seed to the sticky scatter and
 * waits for it. It then ends the turn and returns to WAIT.
 */
using STATE = Logic_Character_State.STATE;
using System.Collections;
using UnityEngine;

public class FrogStickyAttackState : State<CharacterBase>
{
    /// <summary>
    /// ランダムシード
    /// </summary>
    public int RandomSeed;
    public StickyFrog Owner { get { return (StickyFrog)base.Owner; } }

    /// <summary>
    /// Stateに入る
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();

        Owner.FreezeRigidbody();
        Owner.StopRigidbody();

        StartCoroutine(OnAttack());
    }

    private IEnumerator OnAttack()
    {
        Owner.Animation.BubbleAttack();
        yield return new WaitForSeconds(0.8f);
        Owner.StickyScatter.RandomSeed = this.RandomSeed;
        yield return Owner.StickyScatter.SprinkleChildren();

        Finish();
    }

    private void Finish()
    {
        // 攻撃終了を終わらそう
        Owner.Operator.ExecuteOperations(new Operation[]
        {
            new FinishTurnOperation(),
        });
        Owner.State.Change(STATE.WAIT, true);
    }

    public override void OnExit()
    {
        Owner.StopRigidbody();
        Owner.FreezeRigidbody();
    }
}
