/// <summary>
/// The effect paths of the overseas release; the fields it sets replace the common ones.
/// </summary>
public class EffectParameter_US : EffectParameter
{
}
