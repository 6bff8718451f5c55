/*
 * Overrides the low-quality hook of EffectBase by capping every given particle system at
 * maxParticle particles, which defaults to one.
 */
using UnityEngine;

/// <summary>
/// パーティクルの最大数を変更できるエフェクト
/// </summary>
public class MaxParticleModifiableEffect : EffectBase
{
    [SerializeField]
    private int maxParticle = 1;
    
    
    /// <summary>
    /// 低品質設定
    /// </summary>
    protected override void SetLowQualityEffect(ParticleSystem[] cacheParticle)
    {
        foreach (var particle in cacheParticle)
        {
            particle.maxParticles = maxParticle;  
        }
    }
}
