/*
 * Gives SlingSkill_RoadHeightBase the Dark_road effect and cosmo background, so each shot also
 * runs the 0.7 second cooldown gauge, and Skill_Phenix_Hit repeats while the shot travels.
 */
using UnityEngine;

/// <summary>
/// スキル: ダブルスラッシュ
/// </summary>
public class SlingSkill_DarkroadHeight : SlingSkill_RoadHeightBase{
	public override string SkillLaunchSE
	{
		get{ 
			// An empty string means no launch sound is played.
			return string.Empty;
		}
	}		

	public override string SkillHitSE
	{
		get{ 
			return Singleton<Sounds>.I.SkillSE.Skill_Phenix_Hit;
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
			return "Effects/Sling_Skill/prefab/Dark_road";
		}
	}
}
