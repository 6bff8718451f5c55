/// <summary>
/// Base of CoopManager's states.
/// </summary>
public class State_Coop_Base : State<CoopManager>
{
}
