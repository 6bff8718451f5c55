using UnityEngine;
using System.Collections.Generic;

///  <summary>
///  射出したエネルギ弾が進んで行った位置をレイキャストで判定。
///  </summary>
[System.Serializable]
public class LinearLinkSkillParameter : LinkSkillParameter
{
    /// <summary>
    /// 発生させた方向
    /// </summary>
    public List<float> Direction;
    /// <summary>
    /// 幅
    /// </summary>
    public float Radius;
    /// <summary>
    /// エフェクトの表示位置
    /// </summary>
    public Vector3 EffectPosition;
    /// <summary>
    /// ダメージを与えるまでにかかる時間
    /// </summary>
    public float DamageWaitTime;
}
