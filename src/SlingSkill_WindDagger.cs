/*
 * Wind variant of the dagger volley, supplying the wind dagger prefab, the wind impact effect and
 * the cosmo background; behaviour comes from SlingSkill_DaggerBase.
 */
using UnityEngine;

public class SlingSkill_WindDagger : SlingSkill_DaggerBase
{
    protected override string DAGGER_PATH
    {
        get { return "Effects/Sling_Skill/prefab/Wind_Dagger"; }
    }
    protected override string BULLET_PATH
    {
        get { return "Effects/bullet/bullet_impact/bullet_impact_wind"; }
    }
    public override string EFFECT_WORLD_PATH
    {
        get { return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01"; }
    }
}
