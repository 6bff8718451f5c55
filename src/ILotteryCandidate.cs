/// <summary>
/// A lottery entry exposing its chance as a double percentage.
/// </summary>
public interface ILotteryCandidate
{
    double PercentChance { get; }
}
