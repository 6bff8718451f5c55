using UnityEngine;

public enum REDUCED_OP_TYPE
{
    /// <summary>
    /// NONE is -1, so default(REDUCED_OP_TYPE) is OVERRIDE, not NONE.
    /// </summary>
    NONE = -1,
    OVERRIDE,       // 上書き
    GREATER,        // 大きい
    GREATER_EQ,     // 大きいか等しい
}
