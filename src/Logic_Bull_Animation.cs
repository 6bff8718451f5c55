/*
 * Animation handler for Bull. BeginRun sets the IsMoving and Attack animator bools to true, and
 * EndRun sets the same two back to false in reverse order.
 */
using UnityEngine;


/// <summary>
/// モンスターの演出クラス
/// </summary>
public class Logic_Bull_Animation : CharacterAnimation
{
    // 突進開始
    public void BeginRun()
    {
        // Parameter names are turned into hashes through AnimatorHashes before being set.
        Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("IsMoving"), true);
        Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Attack"), true);
    }

    // 突進終了
    public void EndRun()
    {
        Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Attack"), false);
        Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("IsMoving"), false);
    }
};
