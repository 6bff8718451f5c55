/*
 * Maps effect alias keys to effect resource paths for the wind dragon; the template base class
 * reads these pairs.
 */
using System.Collections.Generic;

public class WindDragonEffectPlayer : EffectPlayerTemplate<WindDragonEffectPlayer>
{
	/// <summary>
	/// The pairs are produced lazily each time the property is enumerated, in this fixed order,
	/// with each alias appearing once.
	/// </summary>
	protected override IEnumerable<KeyValuePair<string, string>> aliases
	{
		get
		{
			yield return new KeyValuePair<string, string>("IDLE", "Effects/Enemy/WindDragon/GreenBlueDragon_Idle");
			yield return new KeyValuePair<string, string>("ROAR", "Effects/Enemy/WindDragon/GreenBlueDragon_idle_Breath");
			yield return new KeyValuePair<string, string>("SHOCKWAVE", "Effects/Enemy/WindDragon/GreenBlueDragon_land");
			yield return new KeyValuePair<string, string>("METEOR_DROP", "Effects/Enemy/WindDragon/GreenBlueDragon_Meteor_miniD");
			yield return new KeyValuePair<string, string>("METEOR_ENVIRONMENT", "Effects/Enemy/WindDragon/GreenBlueDragon_Break_Lava");
			yield return new KeyValuePair<string, string>("METEOR_METEOR_BREATH", "Effects/Enemy/WindDragon/GreenBlueDoragon_iceBreath_m");
			yield return new KeyValuePair<string, string>("METEOR_DESTROY", "Effects/Enemy/WindDragon/GreenBlueDragon_Rock_Explosion");
			yield return new KeyValuePair<string, string>("FIRE_BALL_TRAIL", "Effects/Enemy/WindDragon/GreenBlueDragon_fireBullet");
			yield return new KeyValuePair<string, string>("FIRE_BALL_EXPLOSION", "Effects/Enemy/WindDragon/GreenBlueDragon_bullet_impact");
			yield break;
		}
	}
}
