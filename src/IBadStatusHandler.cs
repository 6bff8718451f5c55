/// <summary>
/// A bad status (poison, stun, ...) that can be cleared.
/// </summary>
public interface IBadStatusHandler
{
    bool IsCancelableOnDualSkill { get; }
    void ClearStatus();
}
