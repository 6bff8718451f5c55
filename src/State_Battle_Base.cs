/// <summary>
/// Base of the battle's states; a state that waits on the user moves on in Progress.
/// </summary>
public class State_Battle_Base : State<BattleManager>
{
    /// <summary>Called through BattleManager.Progress.</summary>
    public virtual void Progress()
    {
    }
}
