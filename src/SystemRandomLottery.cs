/// <summary>
/// A lottery drawing from a seeded generator, so every client draws the same.
/// </summary>
public class SystemRandomLottery : RandomLottery
{
    private readonly System.Random _random;

    public SystemRandomLottery(System.Random random)
    {
        _random = random;
    }

    protected override double NextPercent()
    {
        return _random.NextDouble() * 100.0;
    }
}
