/// <summary>
/// Plays the effects of the grenades the ballista fires, by alias; its loaded effects are shared
/// by every player of this type.
/// </summary>
public class GrenadeEffectPlayer : EffectPlayerTemplate<GrenadeEffectPlayer>
{
}
