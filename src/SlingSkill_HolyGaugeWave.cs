/*
 * Gauge wave variant that loads the holy wave effect prefab and plays the cosmic pull sound.
 */
using UnityEngine;

public class SlingSkill_HolyGaugeWave : SlingSkill_GaugeWave
{
	protected override string EFFECT_PATH { get { return "Effects/Sling_Skill/prefab/HolyGaugeWave"; } }

	protected override void PlaySkillSE( )
	{
		Singleton<Sounds>.I.PlaySkillSE( Singleton<Sounds>.I.SkillSE.Skill_Pull_Cosmic );
	}
}
