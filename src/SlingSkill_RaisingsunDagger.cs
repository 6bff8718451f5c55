/*
 * Dagger volley variant that reuses the fire dagger prefab and registers its hit effect from the
 * asset map. It reads from a parameter asset how many times each dagger hit repeats its damage.
 * Until PrepareAssets succeeds, RepeatNum returns 1.
 */
using UnityEngine;

public class SlingSkill_RaisingsunDagger : SlingSkill_DaggerBase
{

    protected override string DAGGER_PATH
    {
        get { return "Effects/Sling_Skill/prefab/Fire_Dagger"; }
    }
    protected override string BULLET_PATH
    {
        get { return "Effects/Sling_Skill/prefab/SlingSkill_SunBlast"; }
    }
    public override string EFFECT_WORLD_PATH
    {
        get { return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01"; }
    }

    /// <summary>
    /// Separate from the base class's private field of the same name; REPEAT_DAMAGE_NUM reads and
    /// writes this one.
    /// </summary>
    int repeatAttackNum = 1;

    public override bool PrepareAssets()
    {



        // The asset keys come from the virtual bulletPath and parameterKey properties.
        GameObject bullet = this.AssetMap.GetAsset<GameObject>(bulletPath);
        SlingSkillParameter param = this.AssetMap.GetAsset<SlingSkillParameter>(parameterKey);

        if (null == bullet)
        {
            return false;
        }

        // When registration fails, UnprepareAssets unregisters both paths before failure is
        // reported.
        if (false == Singleton<EffectManager>.I.RegisterEffect(bullet, BULLET_PATH))
        {
            UnprepareAssets();
            return false;
        }



        if (param == null)
        {
            return false;
        }
        else
        {
            // The float parameter is truncated toward zero, so 3.7 gives 3 hits; any value above 1
            // routes base hits through RepeatAttack.
            REPEAT_DAMAGE_NUM = (int)param.GetFloatParam(repeatNum);
        }



        return true;
    }

    

    /// <summary>
    /// Unregisters both the hit effect path and the dagger path from the effect manager.
    /// </summary>
    public override void UnprepareAssets()
    {
        Singleton<EffectManager>.I.UnregisterEffect(this.BULLET_PATH);
        Singleton<EffectManager>.I.UnregisterEffect(this.DAGGER_PATH);
    }



    protected virtual string parameterKey
    {
        get { return "param"; }
    }
    protected virtual string bulletPath
    {
        get { return "bulletPath"; }
    }
    protected virtual string repeatNum
    {
        get { return "repeatNum"; }
    }

    public override int RepeatNum()
    {
        return REPEAT_DAMAGE_NUM;
    }


    protected int REPEAT_DAMAGE_NUM
    {
        get { return repeatAttackNum; }
        set {
            repeatAttackNum = value;
        }
    }




}
