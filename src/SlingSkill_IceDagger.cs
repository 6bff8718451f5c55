/*
 * Ice variant of the dagger volley. Its three paths repeat the defaults already returned by
 * SlingSkill_DaggerBase, so it behaves like the base class.
 */
using UnityEngine;

public class SlingSkill_IceDagger : SlingSkill_DaggerBase
{
    protected override string DAGGER_PATH
    {
        get { return "Effects/Sling_Skill/prefab/Ice_Dagger"; }
    }
    protected override string BULLET_PATH
    {
        get { return "Effects/bullet/bullet_impact/bullet_impact_ice"; }
    }

    public override string EFFECT_WORLD_PATH
    {
        get { return "Effects/Sling_Skill/prefab/back_ground/background_Snowstorm_01"; }
    }
}
