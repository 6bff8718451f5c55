/*
 * Drain ball variant that heals 3% of the direct damage dealt, so 1,000 damage restores 30.
 */
using UnityEngine;

/// <summary>
/// ドレインボールスキルの実装
/// 敵にダメージを与えつつと自身を回復させます
/// </summary>
public class SlingSkill_DrainBall_Three : SlingSkill_DrainBall
{
    protected override float CURE_RATE
    {
        get { return 0.03f; }
    }
}
