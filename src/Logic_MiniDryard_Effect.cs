/*
 * Supplies the mini dryard's effect paths and registers their prefabs with EffectManager. Each key
 * names both an asset in the owner's EffectAssetBundle and the input to GetEffectPath, which keeps
 * the path overrides and PrepareEffect paired by key. PrepareEffect returns false if the bundle or
 * any of the nine assets is missing. Otherwise it registers them in a fixed order and stops at the
 * first registration that fails.
 */
using UnityEngine;

public class Logic_MiniDryard_Effect : Logic_Dryard_Effect
{
    /// <summary>
    /// Each key must match an asset name in the bundle, because the same string serves for the
    /// lookup in PrepareEffect and for the path in the overrides below.
    /// </summary>
    private const string idleKey = "Idle";
    private const string recallKey = "Recall";
    private const string pollenKey = "Pollen";
    private const string cureKey = "Cure";
    private const string windGuardKey = "WindGuard";
    private const string windGuardWaveKey = "WindGuardWave";
    private const string magicKey = "Magic";
    private const string shellKey = "Shell";
    private const string dieKey = "Die";

    /// <summary>
    /// Hard cast of the base owner; PrepareEffect reads the effect bundle through it.
    /// </summary>
    public new MiniDryard Owner
    {
        get
        {
            return (MiniDryard)base.Owner;
        }
    }

    /// <summary>
    /// Every path override below follows this pattern, building its path from the matching key with
    /// GetEffectPath.
    /// </summary>
    protected override string IdlePath
    {
        get
        {
            return GetEffectPath(idleKey);
        }
    }

    protected override string RecallPath
    {
        get
        {
            return GetEffectPath(recallKey);
        }
    }

    protected override string PollenPath
    {
        get
        {
            return GetEffectPath(pollenKey);
        }
    }

    protected override string CurePath
    {
        get
        {
            return GetEffectPath(cureKey);
        }
    }

    protected override string WindGuardPath
    {
        get
        {
            return GetEffectPath(windGuardKey);
        }
    }

    protected override string WindGuardWavePath
    {
        get
        {
            return GetEffectPath(windGuardWaveKey);
        }
    }

    protected override string MagicPath
    {
        get
        {
            return GetEffectPath(magicKey);
        }
    }

    protected override string ShellPath
    {
        get
        {
            return GetEffectPath(shellKey);
        }
    }

    protected override string DiePath
    {
        get
        {
            return GetEffectPath(dieKey);
        }
    }

    public override bool PrepareEffect()
    {
        // A missing bundle fails before any lookup, so nothing is registered.
        if (Owner.EffectAssetBundle == null)
        {
            return false;
        }
        else
        {
            var assetIdle = Owner.EffectAssetBundle.GetAsset<GameObject>(idleKey);
            var assetRecall = Owner.EffectAssetBundle.GetAsset<GameObject>(recallKey);
            var assetPollen = Owner.EffectAssetBundle.GetAsset<GameObject>(pollenKey);
            var assetCure = Owner.EffectAssetBundle.GetAsset<GameObject>(cureKey);
            var assetWindGuard = Owner.EffectAssetBundle.GetAsset<GameObject>(windGuardKey);
            var assetWindGuardWave = Owner.EffectAssetBundle.GetAsset<GameObject>(windGuardWaveKey);
            var assetMagic = Owner.EffectAssetBundle.GetAsset<GameObject>(magicKey);
            var assetShell = Owner.EffectAssetBundle.GetAsset<GameObject>(shellKey);
            var assetDie = Owner.EffectAssetBundle.GetAsset<GameObject>(dieKey);

            // All nine assets are checked before any registration, so one missing asset means none
            // of them is registered.
            if (assetIdle == null || assetRecall == null || assetPollen == null || assetCure == null || assetWindGuard == null || assetWindGuardWave == null || assetMagic == null || assetShell == null || assetDie == null)
            {
                return false;
            }
            else
            {
                // Each registration passes 1 as its third argument; a false result returns at
                // once, and registrations made earlier in this call stay in place.
                if (!Singleton<EffectManager>.I.RegisterEffect(assetIdle, IdlePath, 1))
                {
                    return false;
                }
                if (!Singleton<EffectManager>.I.RegisterEffect(assetRecall, RecallPath, 1))
                {
                    return false;
                }
                if (!Singleton<EffectManager>.I.RegisterEffect(assetPollen, PollenPath, 1))
                {
                    return false;
                }
                if (!Singleton<EffectManager>.I.RegisterEffect(assetCure, CurePath, 1))
                {
                    return false;
                }
                if (!Singleton<EffectManager>.I.RegisterEffect(assetWindGuard, WindGuardPath, 1))
                {
                    return false;
                }
                if (!Singleton<EffectManager>.I.RegisterEffect(assetWindGuardWave, WindGuardWavePath, 1))
                {
                    return false;
                }
                if (!Singleton<EffectManager>.I.RegisterEffect(assetMagic, MagicPath, 1))
                {
                    return false;
                }
                if (!Singleton<EffectManager>.I.RegisterEffect(assetShell, ShellPath, 1))
                {
                    return false;
                }
                if (!Singleton<EffectManager>.I.RegisterEffect(assetDie, DiePath, 1))
                {
                    return false;
                }
                // Reached only after all nine registrations succeed.
                return true;
            }
        }
    }
}
