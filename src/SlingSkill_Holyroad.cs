/*
 * Sets up the SlingSkill_RoadBase ground shot with the Holy_road effect and cosmo background, and
 * uses Skill_Exprosion both at launch and as the repeating travel sound.
 */
using UnityEngine;

/// <summary>
/// スキル: ダブルスラッシュ
/// </summary>
public class SlingSkill_Holyroad : SlingSkill_RoadBase{

	public override string SkillLaunchSE
	{
		get{ 
			return Singleton<Sounds>.I.SkillSE.Skill_Exprosion;
		}
	}	

	public override string SkillHitSE
	{
		get{ 
			// Shoot replays this about every 0.29 seconds of travel.
			return Singleton<Sounds>.I.SkillSE.Skill_Exprosion;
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
			return "Effects/Sling_Skill/prefab/Holy_road";
		}
	}
}
