/*
 * Gauge wave variant using the ice wave effect prefab and the icicle edge skill sound.
 */
using UnityEngine;

public class SlingSkill_IceGaugeWave : SlingSkill_GaugeWave
{
	protected override string EFFECT_PATH { get { return "Effects/Sling_Skill/prefab/IceGaugeWave"; } }
	
	protected override void PlaySkillSE( )
	{
		Singleton<Sounds>.I.PlaySkillSE( Singleton<Sounds>.I.SkillSE.Skill_Icicle_edge );
	}
}
