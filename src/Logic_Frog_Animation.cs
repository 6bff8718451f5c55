/*
 * Drives the frog's Animator through integer and bool parameters: AttackType picks the motion and
 * Attack starts it. The bubble and tongue attacks clear Attack through a zero-delay
 * InvokeAfterSeconds. The jump and sleep motions stay on until EndJumpAttack or EndSleep is
 * called.
 */
using UnityEngine;

/// <summary>
/// カエルのAnimation
/// </summary>
public class Logic_Frog_Animation : CharacterAnimation
{
    /// <summary>
    /// 指定した座標へ向いて回転
    /// </summary>
    /// <param name="point">対象座標</param>
    public void RotateToward(Vector3 point)
    {
        // Rotate is 1 for a point on the left and 2 for any point that IsPointInLeft rejects.
        if (Owner.IsPointInLeft(point))
        {
            CacheAnimator.SetInteger(AnimatorHashes.GetHash("Rotate"), 1);
        }
        else
        {
            CacheAnimator.SetInteger(AnimatorHashes.GetHash("Rotate"), 2);
        }
        AIUtil.InvokeAfterSeconds(this, () => CacheAnimator.SetInteger(AnimatorHashes.GetHash("Rotate"), 0), 0.5f); // アニメーションの遷移が不自然だったので適当な時間がたったら解除
    }

    public void BeginJumpAttack()
    {
        CacheAnimator.SetInteger(AnimatorHashes.GetHash("AttackType"), Frog.ATTACK_NUMBERS.JUMP_ATTACK);
        CacheAnimator.SetBool(AnimatorHashes.GetHash("Attack"), true);
    }

    public void EndJumpAttack()
    {
        CacheAnimator.SetBool(AnimatorHashes.GetHash("Attack"), false);
    }

    public void BubbleAttack()
    {
		CacheAnimator.SetInteger(AnimatorHashes.GetHash("AttackType"), Frog.ATTACK_NUMBERS.BUBBLE_ATTACK);
		CacheAnimator.SetBool(AnimatorHashes.GetHash("Attack"), true);
        AIUtil.InvokeAfterSeconds(Owner, () => CacheAnimator.SetBool(AnimatorHashes.GetHash("Attack"), false), 0f);
    }

    public void BeginSleep()
    {
		// Sleep shares the Attack flag with the attacks, so EndSleep clearing it ends the sleep
		// motion.
		CacheAnimator.SetInteger(AnimatorHashes.GetHash("AttackType"), Frog.ATTACK_NUMBERS.SLEEP);
		CacheAnimator.SetBool(AnimatorHashes.GetHash("Attack"), true);
    }

    public void EndSleep()
    {
        CacheAnimator.SetBool(AnimatorHashes.GetHash("Attack"), false);
    }

    public YieldInstruction TongueAttack()
    {
        CacheAnimator.SetInteger(AnimatorHashes.GetHash("AttackType"), Frog.ATTACK_NUMBERS.TONGUE_ATTACK);
        CacheAnimator.SetBool(AnimatorHashes.GetHash("Attack"), true);
        // Returns the delayed-call handle; FrogTongueAttackState ignores it and waits its own 0.5
        // seconds.
        return AIUtil.InvokeAfterSeconds(Owner, () => CacheAnimator.SetBool(AnimatorHashes.GetHash("Attack"), false), 0f);
    }
}
