/*
 * Fire arrow-up with the lance background and fire-beam skill sound, keeping the base three
 * strikes with 0.2 s between effect and damage.
 */
using UnityEngine;

public class SlingSkill_ArrowUpFire : SlingSkill_ArrowUpBase
{
	public override string EFFECT_WORLD_PATH
	{
		get { return "Effects/Sling_Skill/prefab/back_ground/background_lance_01"; }
	}

    protected override string EFFECT_PATH { get { return "Effects/Sling_Skill/prefab/arrow_up/arrow_up_fire"; } }

    protected override string SKILL_SE_PATH { get { return Singleton<Sounds>.I.SkillSE.Skill_Pull_FireBeam; } }
}
