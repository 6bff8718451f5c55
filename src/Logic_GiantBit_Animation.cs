/*
 * Drives the bit's animator through three bool parameters, whose names are hashed on every call.
 * Play methods set a bool to true and Stop methods set it to false; Dead has no Stop method here.
 * The charge bool is set by the charge and magic states and by OnRestored, and cleared by
 * DischargeEffect and by the magic state.
 */
using UnityEngine;

/// <summary>
/// ¼ 閃体のビットアニメーション制御クラス
/// </summary>
public class Logic_GiantBit_Animation : CharacterAnimation
{

    public const string HASH_CHARGE = "Charge";
	public const string HASH_DAMAGE = "Damage";
	public const string HASH_DEAD = "Dead";

    /// <summary>
    /// チャージ時のアニメを再生
    /// </summary>
    public void PlayCharge()
    {
		CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_CHARGE), true);
    }

    public void StopCharge()
    {
		CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_CHARGE), false);
    }

    public void PlayDamage()
    {
		CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_DAMAGE), true);
	}

	public void StopDamage()
	{
		CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_DAMAGE), false);
	}

    public void PlayDead()
    {
		CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_DEAD), true);
    }
}
