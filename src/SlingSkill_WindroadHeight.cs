/*
 * Gives the SlingSkill_RoadHeightBase shot the Wind_road effect and cosmo background, plays
 * Skill_Tornado at launch and repeats Skill_Claw during travel, and each shot also starts the 0.7
 * second cooldown gauge.
 */
using UnityEngine;

/// <summary>
/// スキル: ダブルスラッシュ
/// </summary>
public class SlingSkill_WindroadHeight : SlingSkill_RoadHeightBase{

	public override string SkillLaunchSE
	{
		get{ 
			return Singleton<Sounds>.I.SkillSE.Skill_Tornado;
		}
	}	
	
	public override string SkillHitSE
	{
		get{ 
			return Singleton<Sounds>.I.SkillSE.Skill_Claw;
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
			return "Effects/Sling_Skill/prefab/Wind_road";
		}
	}
}
