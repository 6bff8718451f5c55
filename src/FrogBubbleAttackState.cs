/*
 * Runs the frog's bubble attack as a small sub-state machine. OnEnter halts the body and arms
 * ATTACK, Update starts the Attack coroutine once and then parks in WAIT, and the coroutine sets
 * FINAL when the scatter is done. The next Update after that returns the frog to WAIT and ends the
 * turn.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// カエルのシャボン攻撃のState
/// </summary>
public class FrogBubbleAttackState : State<CharacterBase>
{
    /// <summary>
    /// Shared by Update and the Attack coroutine; WAIT is the idle value for which Update does
    /// nothing.
    /// </summary>
    private SUB_STATE m_SubState;

    private enum SUB_STATE
    {
        WAIT,
        ATTACK,
        FINAL,
    }

    /// <summary>
    /// ランダムシード
    /// </summary>
    public int RandomSeed;

    /// <summary>
    /// Stateに入る
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();

        // 移動終了後の姿勢に戻す
        Owner.FreezeRigidbody();
        Owner.StopRigidbody();

        m_SubState = FrogBubbleAttackState.SUB_STATE.ATTACK;
    }

    /// <summary>
    /// Updateでも引き続き処理を執行する
    /// </summary>
    void Update()
    {
        switch(m_SubState)
        {
            case FrogBubbleAttackState.SUB_STATE.ATTACK:
                StartCoroutine(Attack());
                // Parking in WAIT right after the coroutine starts keeps later frames from
                // launching a second one.
                m_SubState = FrogBubbleAttackState.SUB_STATE.WAIT;
                break;

            case FrogBubbleAttackState.SUB_STATE.FINAL:
                Owner.State.Change(Logic_Character_State.STATE.WAIT, true);
                Owner.Operator.ExecuteOperations(new Operation[]
                {
                    new FinishTurnOperation(),
                });
                m_SubState = FrogBubbleAttackState.SUB_STATE.WAIT;
                break;
        }
    }

    /// <summary>
    /// シャボンを撒く攻撃を行う
    /// </summary>
    private IEnumerator Attack()
    {
        Owner.Animation.BubbleAttack();
        yield return new WaitForSeconds(0.8f);
        // シード渡して対象をバラバラに散らす
        Owner.BubbleScatter.RandomSeed = RandomSeed;
        // SprinkleChildren is yielded, so FINAL is set only after the scatter routine has
        // finished.
        yield return Owner.BubbleScatter.SprinkleChildren();

        // 攻撃が終わった後を見計らって呼び出し
        m_SubState = SUB_STATE.FINAL;
    }

    /// <summary>
    /// ボスのインスタンス
    /// </summary>
    public Frog Owner { get { return (Frog)base.Owner; } }
}
