/*
 * Maps the holy dragon's effect aliases to effect resource paths, so a short alias such as
 * METEOR_DROP can be played by name.
 */
using System.Collections.Generic;

// 聖龍
public class HolyDragonEffectPlayer : EffectPlayerTemplate
<HolyDragonEffectPlayer>
{
	/// <summary>
	/// エイリアスのテーブル。
	/// エイリアス名を実際のエフェクト名に変換する。
	/// </summary>
	/// 
	/// 追加の仕方は、
	/// 「yield return new KeyValuePair<string, string>([エイリアス名], [実際の名前]);」
	/// で行う。
	protected override IEnumerable<KeyValuePair<string, string>> aliases
	{
		// The iterator creates the pairs afresh each time the property is enumerated, twelve pairs
		// in all.
		get
		{
			yield return new KeyValuePair<string, string>("IDLE", "Effects/Enemy/HolyDragon/HolyDragon_Idle");															//待機
			yield return new KeyValuePair<string, string>("ROAR", "Effects/Enemy/HolyDragon/HolyDragon_idle_Breath");													//咆哮

			yield return new KeyValuePair<string, string>("SHOCKWAVE", "Effects/Enemy/HolyDragon/HolyDragon_land");														//着地

			// DragonSummonState plays this alias once at each summon position as the minions
			// appear.
			yield return new KeyValuePair<string, string>("METEOR_DROP", "Effects/Enemy/HolyDragon/HolyDragon_Meteor_miniD");											//隕石ドロップ
			yield return new KeyValuePair<string, string>("METEOR_ENVIRONMENT", "Effects/Enemy/HolyDragon/HolyDragon_meteor");											//地面にある隕石
			yield return new KeyValuePair<string, string>("METEOR_METEOR_BREATH", "Effects/Enemy/HolyDragon/HolyDragon_MeteorBreath");					//隕石ブレス
			yield return new KeyValuePair<string, string>("METEOR_DESTROY", "Effects/Enemy/HolyDragon/HolyDragon_Rock_Explosion");									//隕石破壊

			yield return new KeyValuePair<string, string>("FIRE_BALL_TRAIL", "Effects/Enemy/HolyDragon/HolyDragon_whiteBullet");										//火球直線移動中
			yield return new KeyValuePair<string, string>("FIRE_BALL_EXPLOSION", "Effects/Enemy/HolyDragon/HolyDragon_bullet_impact");									//火球着弾時

			// This alias has a single entry, separate from the ROAR breath effect above.
			yield return new KeyValuePair<string, string>("ROAR_CHASE", "Effects/Enemy/HolyDragon/HolyDragon_RoarChase");												//咆哮チェイス

			yield return new KeyValuePair<string, string>("BOMB_EXPLOSION", "Effects/Enemy/HolyDragon/HolyDragon_bomb_impact");											//聖龍ボム爆発
			yield return new KeyValuePair<string, string>("BOMB_CHARGE", "Effects/Enemy/HolyDragon/HolyDragon_charge");														//聖龍ボムチャージ
		}
	}
}
