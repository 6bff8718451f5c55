/// <summary>
/// Draws by percentages: a yes/no chance, or one index out of weighted candidates.
/// </summary>
public abstract class RandomLottery
{
    /// <summary>A number in [0, 100).</summary>
    protected abstract double NextPercent();

    public bool TrueOrNot(double percent)
    {
        return NextPercent() < percent;
    }

    /// <summary>
    /// Picks an index with a chance in proportion to its weight; -1 when no weight is positive.
    /// </summary>
    public int ChooseIndex(params double[] percents)
    {
        double total = 0;
        foreach (var p in percents) total += System.Math.Max(p, 0);
        if (total <= 0) return -1;
        double r = NextPercent() / 100.0 * total;
        for (int i = 0; i < percents.Length; i++)
        {
            double p = System.Math.Max(percents[i], 0);
            if (r < p) return i;
            r -= p;
        }
        // Rounding can leave r just above the last weight; the last positive candidate wins.
        for (int i = percents.Length - 1; i >= 0; i--)
        {
            if (percents[i] > 0) return i;
        }
        return -1;
    }
}
