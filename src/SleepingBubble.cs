/// <summary>
/// An effect type with no members beyond those of EffectBase.
/// </summary>
public class SleepingBubble : EffectBase
{
}
