/*
 * Gauge wave variant using the wind wave effect prefab and the tornado skill sound.
 */
using UnityEngine;

public class SlingSkill_WindGaugeWave : SlingSkill_GaugeWave
{
	protected override string EFFECT_PATH { get { return "Effects/Sling_Skill/prefab/WindGaugeWave"; } }
	
	protected override void PlaySkillSE( )
	{
		Singleton<Sounds>.I.PlaySkillSE( Singleton<Sounds>.I.SkillSE.Skill_Tornado );
	}
}
