/// <summary>
/// Turn order priorities of a SpeedCounter; a higher one acts first whatever the speeds.
/// </summary>
public static class Priority
{
    public const int AlwaysBottom = -100;
    public const int Normal = 0;
    public const int AlwaysTop = 100;
}
