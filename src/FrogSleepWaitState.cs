/// <summary>
/// カエルの眠っているときのステート
/// </summary>
[StationaryState]
public class FrogSleepWaitState : State<CharacterBase>
{
    /// <summary>
    /// Stateに入る
    /// </summary>
    public override void OnEnter()
    {
        // Sleep wait keeps the frog fixed in place until the next sleep entry.
        base.OnEnter();
        Owner.StopRigidbody();
        Owner.FreezeRigidbody();
    }
}
