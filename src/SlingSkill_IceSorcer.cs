/*
 * Configures the ice variant of the vortex skill: its prefab, its effect path and the icicle-edge
 * sound. Vortex behaviour is inherited from SlingSkill_Sorcer.
 */
using UnityEngine;
/// <summary>
/// 冷気の渦でチャージで攻撃
/// </summary>
public class SlingSkill_IceSorcer : SlingSkill_Sorcer{

    public override string EFFECT_PATH { get { return "Effects/Sling_Skill/prefab/IceSorcer"; } }

    /// <summary>
    /// Returns false at the first failing step, and a registration failure also unregisters the
    /// path. ResetShader runs on the prefab only after the base has loaded the motion parameters.
    /// </summary>
    public override bool PrepareAssets()
    {
        SorcerPrefab = AssetMap.GetAsset<GameObject>("IceSorcer");
        if (null == SorcerPrefab)
        {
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
        Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_Icicle_edge);
    }
}
