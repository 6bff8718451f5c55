/*
 * Prepares the tongue attack. It turns the frog toward the direction given by Rotation, shows the
 * tongue warning, waits a second and ends the turn, leaving the hit itself to
 * FrogTongueAttackState.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// カエルの舌攻撃の警告State
/// </summary>
public class FrogTongueAttackWarningState : State<CharacterBase>
{
    /// <summary>
    /// カエルのインスタンス
    /// </summary>
    public Frog Owner { get { return (Frog)base.Owner; } }

    /// <summary>
    /// 向く方向
    /// </summary>
    public float Rotation;

    /// <summary>
    /// Stateに入る
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();

        // 移動終了後の姿勢に戻す
        Owner.FreezeRigidbody();

        StartCoroutine(Phase1());
    }

    public override void OnExit()
    {
        Owner.StopRigidbody();
        Owner.UnfreezeRigidbody();
        base.OnExit();
    }

    private IEnumerator Phase1()
    {
        // Rotation is in degrees about the world Y axis; 90 turns forward (0,0,1) into (1,0,0), a
        // unit direction that is then used as the point to face.
        Vector3 targetPoint = Quaternion.AngleAxis(Rotation, Vector3.up) * Vector3.forward;
        Owner.Animation.RotateToward(targetPoint);
        yield return Owner.LookAtPoint(targetPoint, 0.2f);

        Owner.ShowTongueWarning();

        yield return new WaitForSeconds(1f);

        Owner.Operator.ExecuteOperations(new Operation[]
        {
            // 攻撃が終わるまで他の操作を受付けないように変化
            new CharacterStateOperation(),
            new FinishTurnOperation(),
        });
    }
}
