/// <summary>
/// Base of the battle's states: each logs the state it enters, and can be moved on with Progress.
/// </summary>
public class State_Battle_Base : State<BattleManager>
{
    public override void OnEnter()
    {
        Logging.GetLogger("root.battlemanager").LogDebug("Battle state: {0}", GetType().Name);
        base.OnEnter();
    }

    /// <summary>Called through BattleManager.Progress; a state that waits on the user moves on here.</summary>
    public virtual void Progress()
    {
    }
}
