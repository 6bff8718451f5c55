/*
 * Blade-type skill that spawns the fence gate effect at the landing point. It preloads five
 * instances of that effect before the base effects and unloads them from the effect manager when
 * the component is destroyed.
 */
using UnityEngine;

/// <summary>
/// マルチブレイドスキルの実装
/// </summary>
public class SlingSkill_Fencegate : SlingSkill_Blade
{
    /// <summary>
    /// 着地エフェクトのパス
    /// </summary>
    private readonly string EFFECT_PATH = "Effects/Sling_Skill/prefab/Fence_gate";

    public override string EFFECT_WORLD_PATH
    {
        get { return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01"; }
    }

    /// <summary>
    /// エフェクトを読みこみます
    /// </summary>
    protected override void LoadEffect()
    {
        Singleton<EffectManager>.I.LoadEffect(EFFECT_PATH, 5);
        base.LoadEffect();
    }

    /// <summary>
    /// 着地エフェクトの生成処理
    /// </summary>
    /// <param name="hit_pos"> 着地エフェクトの生成座標 </param>
    protected override void CreateHitGroundEffect(Vector3 hit_pos)
    {
        Singleton<EffectManager>.I.CreateEffect(EFFECT_PATH, hit_pos);
    }

    private void OnDestroy()
    {
        // Skips unloading when the effect manager singleton is null.
        if (Singleton<EffectManager>.I != null)
        {
            Singleton<EffectManager>.I.UnloadEffect(EFFECT_PATH);
        }
    }
}
