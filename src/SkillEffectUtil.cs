using UnityEngine;

/// <summary>
/// スキルエフェクトに適用したサイズを保持する
/// </summary>
public class SkillEffectUtil : MonoBehaviour
{
    /// <summary>
    /// Scale factor already multiplied into the particle start sizes of this instance.
    /// </summary>
    public float AppliedEffectSize;
}
