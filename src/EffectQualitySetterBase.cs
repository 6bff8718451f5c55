/*
 * In Awake, calls ApplyLowQuality once if user settings exist and high-quality effects are off.
 */
using UnityEngine;

public abstract class EffectQualitySetterBase : MonoBehaviour
{
    private void Awake()
    {
        if (null != Singleton<UserSettings>.I && !Singleton<UserSettings>.I.IsHighQualityEffect)
        {
            ApplyLowQuality();
        }
    }

    protected abstract void ApplyLowQuality();
}
