/*
 * Throw-object skill with the SpiralAir effect and cosmic background. On ground hit it plays the
 * tornado sound before the base ground-hit effect.
 */
using UnityEngine;

public class SlingSkill_SpiralAir : SlingSkill_ThrowObject{

    public override string EFFECT_WORLD_PATH { get { return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01"; } }

    protected override string EFFECT_PATH { get { return "Effects/Sling_Skill/prefab/SpiralAir"; } }

    protected override void CreateHitGroundEffect(Vector3 hit_pos)
    {
        Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_Tornado);
        base.CreateHitGroundEffect(hit_pos);
    }
}
