/*
 * Configures the fire variant of the vortex skill: its prefab, its effect path and the fire-beam
 * sound. Vortex movement and cooldown come from SlingSkill_Sorcer.
 */
using UnityEngine;

/// <summary>
/// 炎の渦でチャージで攻撃
/// </summary>
public class SlingSkill_FireSorcer : SlingSkill_Sorcer
{
    public override string EFFECT_PATH { get { return "Effects/Sling_Skill/prefab/FireSorcer"; } }

    /// <summary>
    /// Steps run in order and return false at the first failure. A failed registration also calls
    /// UnprepareAssets. Base parameter loading and ResetShader run only once the prefab is
    /// registered.
    /// </summary>
    public override bool PrepareAssets()
    {
        SorcerPrefab = AssetMap.GetAsset<GameObject>("FireSorcer");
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
        Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_Pull_FireBeam);
    }
}
