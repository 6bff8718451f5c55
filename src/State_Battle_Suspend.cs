/// <summary>
/// Battle state that adds nothing to the behaviour of State_Battle_Base.
/// </summary>
public class State_Battle_Suspend : State_Battle_Base
{
}
