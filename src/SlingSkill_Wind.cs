/*
 * Reuses SlingSkill_ThrowObject's throw with the WindBase effect and wind background, and only
 * adds a sound: Skill_Tornado plays at the ground impact before the base impact effect is created.
 */
using UnityEngine;


/// <summary>
/// 投射攻撃: 突風
/// </summary>
public class SlingSkill_Wind : SlingSkill_ThrowObject {
	/// <summary>
	/// 弾使用エフェクトパス
	/// </summary>
	public override string EFFECT_WORLD_PATH
	{
		get{ return "Effects/Sling_Skill/prefab/back_ground/background_wind_01"; }
	}

	protected override string EFFECT_PATH {
		get{ return "Effects/Sling_Skill/prefab/WindBase"; }
	}

	public override void Shoot (ICurve curve, int? randomSeed)
	{
		base.Shoot (curve, randomSeed);
	}

	protected override void CreateHitGroundEffect(Vector3 hit_pos)
	{
		Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_Tornado);
		base.CreateHitGroundEffect (hit_pos);
	}
}
