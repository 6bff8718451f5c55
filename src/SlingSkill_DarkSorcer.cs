/*
 * Configures a vortex skill that uses the DarkSorcer prefab and the cosmic pull sound. Vortex
 * motion, damage and cooldown are inherited from SlingSkill_Sorcer.
 */
using UnityEngine;

public class SlingSkill_DarkSorcer : SlingSkill_Sorcer
{
    public override string EFFECT_PATH { get { return "Effects/Sling_Skill/prefab/DarkSorcer"; } }

    /// <summary>
    /// Steps run in order and return false at the first failure. If registration fails,
    /// UnprepareAssets unregisters the path. ResetShader is reached only after base parameter
    /// loading has succeeded.
    /// </summary>
    public override bool PrepareAssets()
    {
        SorcerPrefab = AssetMap.GetAsset<GameObject>("DarkSorcer");
        if(SorcerPrefab == null) {
            return false;
        }
        if (EffectManager.I.RegisterEffect(SorcerPrefab,EFFECT_PATH, 8) == false) {
            UnprepareAssets();
            return false;
        }
        if (base.PrepareAssets() == false)
        {
            return false;
        }
        ResetShader(SorcerPrefab);
        return true;
    }

    public override void UnprepareAssets()
    {
        Singleton<EffectManager>.I.UnregisterEffect(EFFECT_PATH);
    }

    protected override void PlaySE()
    {
        Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_Pull_Cosmic);
    }
}
