/*
 * Maps three effect aliases (the energy ball, the stun energy ball and the energy explosion) to
 * effect resource paths for this player, which builds on EffectPlayerTemplate.
 */
using System.Collections.Generic;
/// <summary>
/// <see cref="DarkLightDemon"/>で使用するエフェクトの制御を行います。
/// </summary>
public class DarkLightDemonEffectPlayer : EffectPlayerTemplate<GrenadeEffectPlayer>
{

    protected override IEnumerable<KeyValuePair<string, string>> aliases
    {
        get
        {
            yield return new KeyValuePair<string, string>("ENERGY_BALL", "Effects/Enemy/Hadoken");
            yield return new KeyValuePair<string, string>("ENERGY_BALL_STUN", "Effects/Enemy/Hadoken_stun");
            yield return new KeyValuePair<string, string>("ENERGY_EXPLOSION", "Effects/bullet/bullet_impact/bullet_impact_01");
        }
    }
}
