
/// <summary>
/// Final Mimic state: stops and freezes the rigidbody, then deactivates the GameObject holding this
/// state.
/// </summary>
[StationaryState]
public class MimicDieState : StateWithSession
{
    public Mimic Owner
    {
        get { return (Mimic)base.Owner; }
    }

    public override void OnEnter()
    {
        base.OnEnter();
        Owner.StopRigidbody();
        Owner.FreezeRigidbody();
        gameObject.SetActive(false);
    }
}
