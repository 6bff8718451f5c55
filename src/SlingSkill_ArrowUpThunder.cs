/*
 * Thunder arrow-up with the lance background and lightning-cross skill sound, keeping the base
 * three strikes with a 0.2 s delay.
 */
using UnityEngine;

public class SlingSkill_ArrowUpThunder : SlingSkill_ArrowUpBase
{
	public override string EFFECT_WORLD_PATH
	{
		get { return "Effects/Sling_Skill/prefab/back_ground/background_lance_01"; }
	}

    protected override string EFFECT_PATH { get { return "Effects/Sling_Skill/prefab/arrow_up/arrow_up_thunder"; } }

    protected override string SKILL_SE_PATH { get { return Singleton<Sounds>.I.SkillSE.Skill_Lightningcross; } }
}
