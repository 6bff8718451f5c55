/// <summary>
/// Integer speed priority constants ranging from 10 up to 100.
/// </summary>
public static class SpeedPriorities
{
    /// <summary>
    /// At 100, TutorialPlayer is far above the next highest value, 21.
    /// </summary>
    public const int TutorialPlayer = 100;
    public const int ResurrectionPlayer = 21;
    public const int ExchangedPlayer = 20;
    public const int PhaseStartPlayer = 18;
    public const int GolemBreakdown = 12;
    public const int Resurrection = 11;
    public const int TailAttack = 10;
}
