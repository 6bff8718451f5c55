using UnityEngine;

/// <summary>
/// ダッシュ攻撃オペレーション
/// </summary>
public class BullSkillAttackOperation : Operation
{
    /// <summary>
    /// The world point the bull charges toward, set by BullAI.
    /// </summary>
    public Vector3 TargetPoint;
}
