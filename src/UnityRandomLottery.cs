/// <summary>
/// A lottery drawing from the engine's random numbers.
/// </summary>
public class UnityRandomLottery : RandomLottery
{
    protected override double NextPercent()
    {
        return UnityEngine.Random.Range(0f, 100f) % 100f;
    }
}
