/*
 * Configures the lightning variant of the vortex skill with its own prefab, effect path and
 * lightning sound. The rest comes from SlingSkill_Sorcer.
 */
using UnityEngine;

/// <summary>
/// 雷の渦でチャージで攻撃
/// </summary>
public class SlingSkill_LightningSorcer : SlingSkill_Sorcer {

    public override string EFFECT_PATH { get { return "Effects/Sling_Skill/prefab/LightningSorcer"; } }

    public override bool PrepareAssets()
    {
        // The prefab is kept in a local and is used only for registration, so SorcerPrefab is not
        // assigned here.
        var prefab = AssetMap.GetAsset<GameObject>("LightningSorcer");
        if (null == prefab)
        {
            return false;
        }
        if (EffectManager.I.RegisterEffect(prefab,EFFECT_PATH, 8) == false) {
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
        Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.SKill_Lightning);
    }
}
