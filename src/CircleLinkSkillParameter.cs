using UnityEngine;

///  <summary>
///  円形範囲で攻撃を行う
///  </summary>
[System.Serializable]
public class CircleLinkSkillParameter : LinkSkillParameter
{
    /// <summary>
    /// 円形の半径
    /// </summary>
    public float Radius = 4.0f;
}
