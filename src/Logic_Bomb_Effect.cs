/*
 * Effect handler for Bomb, with one "Die" explosion effect and the numbered effects "CountDown0"
 * to "CountDown6". PrepareEffect takes all eight from the owner's effect asset bundle and
 * registers them with EffectManager under their effect paths. ExplosionEffect and CountDownEffect
 * later start them by the same paths at the bomb's position.
 */
using UnityEngine;

/// <summary>
/// モンスターの演出クラス
/// </summary>
public class Logic_Bomb_Effect : Logic_Character_Effect
{
    const string dieKey = "Die";
    /// <summary>
    /// Suffixed with a number to form the per-number keys, for example "CountDown" + 2 gives
    /// "CountDown2".
    /// </summary>
    const string countDownKey = "CountDown";

    #region property
    /// <summary>
    /// Owner
    /// </summary>
    public new Bomb Owner
    {
        get { return (Bomb)base.Owner; }
    }

    protected string DiePath
    {
        get { return GetEffectPath(dieKey); }
    }
    #endregion

    #region method
    public void ExplosionEffect()
    {
        ActivateEffect(DiePath, Owner.CacheTrans.position);
    }

    public EffectBase CountDownEffect(int number)
    {
         // Only 0 to 6 are registered, so a number outside that range has no registered effect.
         // Since the count is lowered before this call, a starting count of at most 7 stays
         // covered.
         return ActivateEffect(GetEffectPath(countDownKey+number), Owner.CacheTrans.position);
    }

    public override void Init(CharacterParameter parameter)
    {
        base.Init(parameter);
    }

    /// <summary>
    /// エフェクトの登録
    /// </summary>
    public override bool PrepareEffect()
    {
        // アセットバンドルが登録されていないならfalse
        if (Owner.EffectAssetBundle == null)
        {
            // Without a bundle nothing is loaded or registered.
            return false;
        }

        // 爆発とカウントダウンのエフェクトを取得
        var ExplosionEffect = Owner.EffectAssetBundle.GetAsset<GameObject>(dieKey);
        var CountDown0 = Owner.EffectAssetBundle.GetAsset<GameObject>(countDownKey + 0);
        var CountDown1 = Owner.EffectAssetBundle.GetAsset<GameObject>(countDownKey + 1);
        var CountDown2 = Owner.EffectAssetBundle.GetAsset<GameObject>(countDownKey + 2);
        var CountDown3 = Owner.EffectAssetBundle.GetAsset<GameObject>(countDownKey + 3);
        var CountDown4 = Owner.EffectAssetBundle.GetAsset<GameObject>(countDownKey + 4);
        var CountDown5 = Owner.EffectAssetBundle.GetAsset<GameObject>(countDownKey + 5);
        var CountDown6 = Owner.EffectAssetBundle.GetAsset<GameObject>(countDownKey + 6);
        // All eight assets are checked before any registration, so a single missing asset leaves
        // nothing registered.
        if (ExplosionEffect == null || CountDown0 == null || CountDown1 == null || CountDown2 == null || CountDown3 == null || CountDown4 == null||
            CountDown5 == null || CountDown6 == null)
        {
            return false;
        }


        // Registration stops at the first failure, and assets registered before it stay
        // registered.
        if (!Singleton<EffectManager>.I.RegisterEffect(ExplosionEffect, DiePath))
        {
            return false;
        }

        if (!Singleton<EffectManager>.I.RegisterEffect(CountDown0, GetEffectPath(countDownKey + 0)))
        {
            return false;
        }

        if (!Singleton<EffectManager>.I.RegisterEffect(CountDown1, GetEffectPath(countDownKey + 1)))
        {
            return false;
        }

        if (!Singleton<EffectManager>.I.RegisterEffect(CountDown2, GetEffectPath(countDownKey + 2)))
        {
            return false;
        }

        if (!Singleton<EffectManager>.I.RegisterEffect(CountDown3, GetEffectPath(countDownKey + 3)))
        {
            return false;
        }

        if (!Singleton<EffectManager>.I.RegisterEffect(CountDown4, GetEffectPath(countDownKey + 4)))
        {
            return false;
        }

        if (!Singleton<EffectManager>.I.RegisterEffect(CountDown5, GetEffectPath(countDownKey + 5)))
        {
            return false;
        }

        if (!Singleton<EffectManager>.I.RegisterEffect(CountDown6, GetEffectPath(countDownKey + 6)))
        {
            return false;
        }

        // Reached only when all eight effects were registered.
        return true;
    }
    #endregion

}
