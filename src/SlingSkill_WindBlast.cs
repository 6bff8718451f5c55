/*
 * Blast skill that uses its own effect prefab path and background, plays the tornado sound, and
 * places hit effects at ground height 0.
 */
using UnityEngine;

public class SlingSkill_WindBlast : SlingSkill_BlastBase
{
	public override string EFFECT_WORLD_PATH { get {return "Effects/Sling_Skill/prefab/back_ground/background_lance_01"; }}
	
    protected override string EFFECT_PATH
	{
		get { return "Effects/Sling_Skill/prefab/SlingSkill_WindBlast"; }
	}
		
    protected override void PlaySE()
	{
		Singleton<Sounds>.I.PlaySkillSE (Singleton<Sounds>.I.SkillSE.Skill_Tornado);
	}
	
	protected override Vector3 GetHitEffectPosition(Vector3 hitpos)
	{
		return hitpos.YReplacedBy(0.0f);
	}
}
