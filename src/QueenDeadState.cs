/// <summary>
/// Death state for the queen. It stops and freezes the rigidbody, plays Dead with a callback that
/// deactivates the game object on completion, and ends the idle effect. Leaving the state also
/// deactivates the object.
/// </summary>
[StationaryState]
public class QueenDeadState : StateWithSession
{
    #region Queries

    public Queen Owner
    {
        get { return (Queen)base.Owner; }
    }

    #endregion Queries

    #region Commands

    public override void OnEnter()
    {
        base.OnEnter();

        Owner.StopRigidbody();
        Owner.FreezeRigidbody();

        var animCallback = new CharacterAnimation.AnimationAction();
        animCallback.timing = 1f;
        animCallback.action = () =>
        {
            gameObject.SetActive(false);
        };

        Owner.Animation.Play("Dead", animCallback);

        Owner.Effect.IdleEffect.End();
    }

    public override void OnExit()
    {
        gameObject.SetActive(false);
        base.OnExit();
    }

    #endregion Commands
}
