/*
 * Wind vortex skill. It preloads its effect path before base loading and unloads it on destruction
 * if the effect manager still exists.
 */
using UnityEngine;

/// <summary>
/// 風の渦でチャージで攻撃
/// </summary>
public class SlingSkill_WindSorcer : SlingSkill_Sorcer
{
    public override string EFFECT_PATH { get { return "Effects/Sling_Skill/prefab/WindSorcer"; } }

    protected override void LoadEffect()
    {
        Singleton<EffectManager>.I.LoadEffect(EFFECT_PATH, 8);
        base.LoadEffect();
    }

    void OnDestroy()
    {
        if (Singleton<EffectManager>.I != null)
        {
            Singleton<EffectManager>.I.UnloadEffect(EFFECT_PATH);
        }
    }
}
