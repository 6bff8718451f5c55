/// <summary>
/// The freeze mini dragon's breath wind-up; it charges like the others (its wait effect is the
/// freeze one, picked by the effect logic).
/// </summary>
public class MiniDragonFreezeBreathStartState : MiniDragonBreathStartState
{
}
