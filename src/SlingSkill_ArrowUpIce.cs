/*
 * Ice arrow-up with the lance background and claw skill sound; a 0.6 s effect-to-damage delay
 * makes three strikes take just over 1.8 s.
 */
using UnityEngine;

public class SlingSkill_ArrowUpIce : SlingSkill_ArrowUpBase
{
	public override string EFFECT_WORLD_PATH
	{
		get { return "Effects/Sling_Skill/prefab/back_ground/background_lance_01"; }
	}

    protected override string EFFECT_PATH { get { return "Effects/Sling_Skill/prefab/arrow_up/arrow_up_ice"; } }

    protected override string SKILL_SE_PATH { get { return Singleton<Sounds>.I.SkillSE.Skill_Claw; } }

    protected override float EFFECT_TO_DAMAGE_WAIT_SEC { get { return 0.6f; } }
}
