/*
 * Supplies the frog's effect paths and wraps its effects in small calls. UniqueEffects hands every
 * frog effect path to the base class. The sleeping bubble is kept as a single tracked instance so
 * it can be ended and tested later. BubbleBurst and WakeUp return a wait that matches the effect's
 * longest duration, so callers can yield until it is done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// カエルのエフェクト
/// </summary>
public class Logic_Frog_Effect : Logic_Character_Effect
{
    /// <summary>
    /// ユニークエフェクトのエフェクトパス
    /// </summary>
    protected override IEnumerable<string> UniqueEffects
    {
        get
        {
            yield return Parameter.Frog_Idle_Moji;
            yield return Parameter.Frog_Sleeping_Moji;
            yield return Parameter.Frog_Jump_Moji;
            yield return Parameter.Frog_SleepingBubble;
            yield return Parameter.Frog_Drop;
            yield return Parameter.Frog_Damage;
            // The bomb bubble path is yielded ten times, so the sequence holds 25 entries in all.
            for (int i = 0; i < 10; ++i)
            {
                yield return Parameter.Frog_Bomb_Bubble;
            }
            yield return Parameter.Frog_BubbleBurst;
            yield return Parameter.Frog_SleepingBubbleBurst;
            yield return Parameter.Frog_WakeUp_Moji;
            yield return Parameter.Frog_Recover;
            yield return Parameter.Frog_Die;
            yield return Parameter.Frog_Slow_Bubble;
            yield return Parameter.Frog_Slow_Burst;
            yield return Parameter.Frog_Slow_Gel;
            yield return Parameter.Frog_Slow_Effect;
        }
    }

    /// <summary>
    /// シャボンが割れるエフェクト
    /// </summary>
    public YieldInstruction BubbleBurst(Vector3 position)
    {
        var instance = ActivateEffect(Parameter.Frog_BubbleBurst, position, true);
        return new WaitForSeconds(instance.GetMaxDuration());
    }

    /// <summary>
    /// シャボンが存在するかどうか
    /// </summary>
    public bool SleepingBubbleExists { get { return _sleepingBubble; } }
    /// <summary>
    /// Non-null only while a sleeping bubble is playing; SleepingBubbleExists uses Unity's object
    /// test, so it reads false once the object is destroyed.
    /// </summary>
    private SleepingBubble _sleepingBubble;

    /// <summary>
    /// 寝ている時のシャボン開始
    /// </summary>
    public void BeginSleepingBubble()
    {
        // This guard stops a second bubble, since FrogSleepState calls this both when the frog
        // falls asleep and in OnRestored.
        if (_sleepingBubble)
            return;
        _sleepingBubble = Owner.Effect.ActivateEffect<SleepingBubble>(Parameter.Frog_SleepingBubble);
    }

    /// <summary>
    /// 寝ている時のシャボン終了
    /// </summary>
    public void EndSleepingBubble()
    {
        DeactivateEffect(_sleepingBubble);
        _sleepingBubble = null;
        // The burst plays whenever this is called, so FrogSleepState checks SleepingBubbleExists
        // first.
        ActivateEffect(Parameter.Frog_SleepingBubbleBurst, true);
    }

    /// <summary>
    /// 起き上がるエフェクト
    /// </summary>
    public YieldInstruction WakeUp()
    {
        var instance = ActivateEffect(Parameter.Frog_WakeUp_Moji, true);
        return new WaitForSeconds(instance.GetMaxDuration());
    }

    /// <summary>
    /// 回復エフェクト
    /// </summary>
    public void RecoverEffect()
    {
        ActivateEffectOneShot(Parameter.Frog_Recover);
    }

    /// <summary>
    /// デスエフェクト
    /// </summary>
    protected override void DieEffect()
    {
        ActivateEffectOneShot(Parameter.Frog_Die);
    }
}
