/*
 * Configures the holy variant of the vortex skill with its own prefab and effect path, and reuses
 * the cosmic sound.
 */
using UnityEngine;

public class SlingSkill_HolySorcer : SlingSkill_Sorcer {

    public override string EFFECT_PATH { get { return "Effects/Sling_Skill/prefab/HolySorcer"; } }

    /// <summary>
    /// Fails if the prefab is missing or registration fails; a failed registration unregisters the
    /// path again. Otherwise the result is that of base parameter loading.
    /// </summary>
    public override bool PrepareAssets()
    {
		SorcerPrefab = AssetMap.GetAsset<GameObject>("HolySorcer");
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
