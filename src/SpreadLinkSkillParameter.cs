using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Parameters for spinning bullets fired Count times along each listed direction.
/// </summary>
[System.Serializable]
public class SpreadLinkSkillParameter : LinkSkillParameter
{
    /// <summary>
    /// ダメージとして使うエフェクトのキー
    /// </summary>
    public string DamageEffectNameKey;
    /// <summary>
    /// 発生させる方向
    /// </summary>
    public List<float> Direction;
    /// <summary>
    /// 発射させる数
    /// </summary>
    public int Count;
    /// <summary>
    /// 発射する間隔
    /// </summary>
    public float Gap;
    /// <summary>
    /// エネルギ弾が消滅する位置
    /// </summary>
    public float EndPoint;
    /// <summary>
    /// 当たり判定の大きさ
    /// </summary>
    public float Radius;
    /// <summary>
    /// エフェクトの表示位置
    /// </summary>
    public Vector3 EffectPosition;
    /// <summary>
    /// ダメージを与えるまでにかかる時間
    /// </summary>
    public float MoveTime;
    /// <summary>
    /// ダメージエフェクトのサイズ
    /// </summary>
    public float DamageEffectSize;
}
