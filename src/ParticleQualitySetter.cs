/*
 * When effects are set to low quality, caps each ParticleSystem returned by GetAllComponents at
 * one particle.
 */
using UnityEngine;

public class ParticleQualitySetter : EffectQualitySetterBase
{
    protected override void ApplyLowQuality()
    {
        foreach (var particle in transform.GetAllComponents<ParticleSystem>())
        {
            particle.maxParticles = 1;
        }
    }
}
