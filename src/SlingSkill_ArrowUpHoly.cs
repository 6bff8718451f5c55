/*
 * Holy arrow-up with the lance background and icicle-edge skill sound; a 0.75 s effect-to-damage
 * delay stretches three strikes past 2.25 s.
 */
using UnityEngine;

public class SlingSkill_ArrowUpHoly : SlingSkill_ArrowUpBase
{
	public override string EFFECT_WORLD_PATH
	{
		get { return "Effects/Sling_Skill/prefab/back_ground/background_lance_01"; }
	}

    protected override string EFFECT_PATH { get { return "Effects/Sling_Skill/prefab/arrow_up/arrow_up_holy"; } }

    protected override string SKILL_SE_PATH { get { return Singleton<Sounds>.I.SkillSE.Skill_Icicle_edge; } }

    protected override float EFFECT_TO_DAMAGE_WAIT_SEC { get { return 0.75f; } }
}
