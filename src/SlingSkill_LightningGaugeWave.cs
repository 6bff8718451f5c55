/*
 * Gauge wave variant using the lightning wave effect prefab and the lightning skill sound effect.
 */
using UnityEngine;

public class SlingSkill_LightningGaugeWave : SlingSkill_GaugeWave
{
	protected override string EFFECT_PATH { get { return "Effects/Sling_Skill/prefab/LightningGaugeWave"; } }
	
	protected override void PlaySkillSE( )
	{
		Singleton<Sounds>.I.PlaySkillSE( Singleton<Sounds>.I.SkillSE.SKill_Lightning );
	}
}
