/*
 * Wave area attack that uses the WindWave effect and plays Skill_Tornado once per ground impact
 * from the Wave impact routine.
 */
using UnityEngine;

/// <summary>
/// 範囲攻撃: 丸
/// </summary>
public class SlingSkill_WindWave : SlingSkill_Wave {
	protected override string EFFECT_PATH {
		get{
			return "Effects/Sling_Skill/prefab/WindWave";
		}
	}

	protected override void PlaySkillSE ()
	{
		Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_Tornado);
	}
}
