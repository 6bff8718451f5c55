/*
 * Gives the SlingSkill_RoadHeightBase shot the Lightning_road effect and cosmo background, and
 * plays SKill_Lightning once per shot at launch.
 */
using UnityEngine;

/// <summary>
/// スキル: ダブルスラッシュ
/// </summary>
public class SlingSkill_LightningroadHeight : SlingSkill_RoadHeightBase{
	public override string SkillLaunchSE
	{
		get{ 
			return Singleton<Sounds>.I.SkillSE.SKill_Lightning;
		}
	}		

	public override string SkillHitSE
	{
		get{ 
			// Empty, so the onupdate callback in Shoot never plays a travel sound.
			return string.Empty;
		}
	}
	/// <summary>
	/// スキルに使われるエフェクト群のパス
	/// </summary>
	public override string EFFECT_WORLD_PATH {
		get{
			return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01";
		}
	}

	/// <summary>
	/// スキルに使われるエフェクトのパス
	/// </summary>
	protected override string EFFECT_PATH {
		get{
			return "Effects/Sling_Skill/prefab/Lightning_road";
		}
	}
}
