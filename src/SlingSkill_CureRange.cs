/*
 * A wider variant of the Cure skill: it keeps the same targeting, heal and trajectory tinting, but
 * uses its own ground effect and a splash radius of 2 instead of 0.4.
 */
using UnityEngine;

/// <summary>
/// 大聖域
/// </summary>
public class SlingSkill_CureRange : SlingSkill_Cure
{
	public override string EFFECT_WORLD_PATH
	{
		get
		{
			return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01";
		}
	}

    protected override string EFFECT_PATH
    {
        get
        {
            return "Effects/Sling_Skill/prefab/sacredGround_03";
        }
    }

    protected override float SPLASH_ATTACK_RADIUS
    {
        get
        {
            return 2f;
        }
    }
}
