/*
 * Maps the blue dragon's effect aliases to resource paths under Effects/Enemy/BlueDragon and hands
 * them to its EffectPlayerTemplate base through the overridden aliases property.
 */
using System.Collections.Generic;

public class BlueDragonEffectPlayer : EffectPlayerTemplate<BlueDragonEffectPlayer>
{
    /// <summary>
    /// Each read re-runs the iterator and yields the same nine pairs in the same order; keys such
    /// as IDLE and SHOCKWAVE are the strings Dragon passes to its EffectPlayer.
    /// </summary>
    protected override IEnumerable<KeyValuePair<string, string>> aliases
    {
        get
        {
            yield return new KeyValuePair<string, string>("IDLE", "Effects/Enemy/BlueDragon/BlueDragon_Idle");
            yield return new KeyValuePair<string, string>("ROAR", "Effects/Enemy/BlueDragon/BlueDragon_idle_Breath");
            yield return new KeyValuePair<string, string>("SHOCKWAVE", "Effects/Enemy/BlueDragon/BlueDragon_land");
            yield return new KeyValuePair<string, string>("METEOR_DROP", "Effects/Enemy/BlueDragon/BlueDragon_Meteor_miniD");
            yield return new KeyValuePair<string, string>("METEOR_ENVIRONMENT", "Effects/Enemy/BlueDragon/BlueDragon_meteor");
            yield return new KeyValuePair<string, string>("METEOR_METEOR_BREATH", "Effects/Enemy/BlueDragon/BlueDragon_MeteorBreath");
            yield return new KeyValuePair<string, string>("METEOR_DESTROY", "Effects/Enemy/BlueDragon/BlueDragon_Rock_Explosion");
            yield return new KeyValuePair<string, string>("FIRE_BALL_TRAIL", "Effects/Enemy/BlueDragon/BlueDragon_fireBullet");
            yield return new KeyValuePair<string, string>("FIRE_BALL_EXPLOSION", "Effects/Enemy/BlueDragon/BlueDragon_bullet_impact");
        }
    }
}
