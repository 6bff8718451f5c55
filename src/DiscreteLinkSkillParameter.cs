using UnityEngine;

/// <summary>
/// Parameters for a skill that spawns effects at scattered points.
/// </summary>
[System.Serializable]
public class DiscreteLinkSkillParameter : LinkSkillParameter
{
    /// <summary>
    /// ダメージとして使うエフェクトのキー
    /// </summary>
    public string DamageEffectNameKey;
    /// <summary>
    /// 発生させる数
    /// </summary>
    public int Count;
    /// <summary>
    /// 発生地点同士の間隔
    /// </summary>
    public float Radius;
    /// <summary>
    /// 発動地点
    /// </summary>
    public Vector3 EffectStartPosition;
    /// <summary>
    /// 1体の配置時の間隔
    /// </summary>
    public float Gap;
    /// <summary>
    /// 発動時の移動距離
    /// </summary>
    public float ShootRange;
    /// <summary>
    /// 移動にかける時間
    /// </summary>
    public float MoveTime;
    /// <summary>
    /// 爆発地点
    /// </summary>
    public float ExplosionPoint;
    /// <summary>
    /// ダメージエフェクトのサイズ
    /// </summary>
    public float DamageEffectSize;
}
