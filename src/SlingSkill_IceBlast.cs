/*
 * Blast skill with an ice hit effect, snowstorm background and icicle sound. Its effect lingers 4
 * s, and the hit effect is placed using the hit position returned by YReplacedBy(0).
 */
using UnityEngine;

public class SlingSkill_IceBlast : SlingSkill_BlastBase
{
	protected override float DESTROY_TIME { get { return 4f; } }

	public override string EFFECT_WORLD_PATH { get { return "Effects/Sling_Skill/prefab/back_ground/background_Snowstorm_01"; } }
	
    protected override string EFFECT_PATH { get { return "Effects/Sling_Skill/prefab/SlingSkill_IceBlast"; } }

    protected override void PlaySE() { Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_Icicle_edge); }

    protected override Vector3 GetHitEffectPosition(Vector3 hitpos)
    {
        return hitpos.YReplacedBy(0);
    }
}
