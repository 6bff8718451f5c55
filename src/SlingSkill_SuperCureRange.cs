/*
 * Cure skill that uses the sacredGround_04 effect and the cosmo background, with a wider splash
 * radius of 2.
 */
using UnityEngine;


/// <summary>
/// 拡散の回復
/// </summary>
public class SlingSkill_SuperCureRange : SlingSkill_Cure
{
    public override string EFFECT_WORLD_PATH { get { return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01"; } }
    protected override string EFFECT_PATH
    {
        get { return "Effects/Sling_Skill/prefab/sacredGround_04"; }
    }
    protected override float SPLASH_ATTACK_RADIUS { get { return 2f; } }
}
