using UnityEngine;

/// <summary>
/// リンクスキルのパラメータ
/// </summary>
[System.Serializable]
public class LinkSkillParameter
{
    /// <summary>
    /// ID
    /// </summary>
    public int Id;
    /// <summary>
    /// 動作後に止まる時間
    /// </summary>
    public float StopTime;
    /// <summary>
    /// 攻撃力
    /// </summary>
    public float Power;
    /// <summary>
    /// 効果にかかるエフェクト
    /// </summary>
    public float EffectSize;
    /// <summary>
    /// 効果属性
    /// </summary>
    public System.Collections.Generic.List<AttackAttributes> Attribute;
    /// <summary>
    /// ステータス変化属性
    /// </summary>
    public System.Collections.Generic.List<StatusAttributes> Status;
    /// <summary>
    /// スキル発動時にかかるエフェクトのキー
    /// </summary>
    public string EffectNameKey;
    /// <summary>
    /// ノックバックで移動するスピード
    /// </summary>
    public float KnockBackSpeed;
    /// <summary>
    /// ノックバックで移動する時間
    /// </summary>
    public float KnockBackDuration;
}
