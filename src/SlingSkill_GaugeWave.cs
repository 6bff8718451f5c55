using UnityEngine;

public class SlingSkill_DarkGaugeWave : SlingSkill_GaugeWave
{
	protected override string EFFECT_PATH { get { return "Effects/Sling_Skill/prefab/DarkGaugeWave"; } }

	/// <summary>
	/// Plays the cosmic pull sound for the dark variant.
	/// </summary>
	protected override void PlaySkillSE()
	{
		Sounds.I.PlaySkillSE(Sounds.I.SkillSE.Skill_Pull_Cosmic);
	}
}

public class SlingSkill_FireGaugeWave : SlingSkill_GaugeWave
{
	protected override string EFFECT_PATH { get { return "Effects/Sling_Skill/prefab/FireGaugeWave"; } }

	/// <summary>
	/// Plays the fire beam pull sound for the fire variant.
	/// </summary>
	protected override void PlaySkillSE()
	{
        Sounds.I.PlaySkillSE(Sounds.I.SkillSE.Skill_Pull_FireBeam);
	}
}
