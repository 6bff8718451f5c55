/*
 * Maps effect keys to resource paths for the dragon's effects. The dragon states look effects up
 * by these keys, for example IDLE when dying and FIRE_BALL_TRAIL and FIRE_BALL_EXPLOSION when
 * firing.
 */
using System.Collections.Generic;

public class DragonEffectPlayer : EffectPlayerTemplate<DragonEffectPlayer>
{
	protected override IEnumerable<KeyValuePair<string, string>> aliases
	{
		get
		{
			// Keys must match the strings passed to the effect player elsewhere; renaming one
			// breaks that lookup.
			yield return new KeyValuePair<string, string>("IDLE", "Effects/Enemy/Dragon/Dragon_Idle");
			yield return new KeyValuePair<string, string>("ROAR", "Effects/Enemy/Dragon/Dragon_idle_Breath");
			yield return new KeyValuePair<string, string>("SHOCKWAVE", "Effects/Enemy/Dragon/Dragon_land");

			yield return new KeyValuePair<string, string>("METEOR_DROP", "Effects/Enemy/Dragon/Dragon_Meteor_miniD");
			yield return new KeyValuePair<string, string>("METEOR_ENVIRONMENT", "Effects/Enemy/Dragon/Dragon_meteor");
			yield return new KeyValuePair<string, string>("METEOR_METEOR_BREATH", "Effects/Enemy/Dragon/Dragon_MeteorBreath");
			yield return new KeyValuePair<string, string>("METEOR_DESTROY", "Effects/Enemy/Dragon/Dragon_Rock_Explosion");

			yield return new KeyValuePair<string, string>("FIRE_BALL_TRAIL", "Effects/Enemy/Dragon/Dragon_fireBullet");
			yield return new KeyValuePair<string, string>("FIRE_BALL_EXPLOSION", "Effects/Enemy/Dragon/Dragon_bullet_impact");
		}
	}
}
