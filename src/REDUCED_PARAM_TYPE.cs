using UnityEngine;

public enum REDUCED_PARAM_TYPE
{
    /// <summary>
    /// ATK is 0 and there is no none member, so a default value means ATK.
    /// </summary>
    ATK,    // 攻撃力
    DEF,    // 防御力
    MOV,    // ムーブ上限値
    SPD,    // 速度
    MAGIC,  // magic power, which the iron giant lowers
    BRAVE,  // brave, which the bull lowers
}
