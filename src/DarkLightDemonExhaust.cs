/*
 * Plays the recovery from exhaustion: it clears the lightning state and holds the LightningEnd
 * animator flag for 2 seconds, with a sound at 1.2 seconds, then removes exhaustion, restores the
 * idle effect and ends the turn.
 */
using UnityEngine;

public class DarkLightDemonExhaust : State<CharacterBase>
{
    public DarkLightDemon Owner
    {
        get { return (DarkLightDemon)base.Owner; }
    }

    #region 状态事件


    public override void OnEnter()
    {
        // Setting None lets DarkLightDemonWaitState play Idle again once exhaustion is also
        // cleared.
        Owner.LightningState = DarkLightDemon.LightningType.None;
        Owner.CacheAnimator.SetBool(Animator.StringToHash("LightningEnd"), true);
        OnReflesh();
    }

    private void OnReflesh()
    {
        UnityUtils.InvokeAfterSeconds(this,1.2f,() =>
        {
            Owner.Sound.PlayReflesh();
        });
        UnityUtils.InvokeAfterSeconds(this,2f, () =>
        {
            Owner.CacheAnimator.SetBool(Animator.StringToHash("LightningEnd"), false);
            Owner.SetExhaust(false);
            Owner.SetIdleEffect(true);
            Finish();
        });
    }

    private void Finish()
    {
        Owner.Operator.ExecuteOperations(new FinishTurnOperation());
        Owner.State.Change(Logic_Character_State.STATE.WAIT);
    }

    #endregion

    public override void OnExit()
    {
        Owner.StopRigidbody();
        Owner.FreezeRigidbody();
        Owner.CameraController.StopDolly();
    }
}
