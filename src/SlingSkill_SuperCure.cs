/*
 * Cure skill that uses the sacredGround_02 effect and the cosmo background, with a small splash
 * radius of 0.4.
 */
using UnityEngine;


/// <summary>
/// 拡散の回復
/// </summary>
public class SlingSkill_SuperCure : SlingSkill_Cure
{
    public override string EFFECT_WORLD_PATH { get { return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01"; } }

    protected override string EFFECT_PATH
    {
        get { return "Effects/Sling_Skill/prefab/sacredGround_02"; }
    }
	
    protected override float SPLASH_ATTACK_RADIUS { get { return 0.4f; } }
}
