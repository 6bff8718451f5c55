using UnityEngine;

/// <summary>
/// Derives from SEParameter directly and has no CHARA_NAME, unlike the other monster tables.
/// </summary>
public class DragonSEParameter : SEParameter
{
    // 咆哮
    public string Roar;

    // 移動
    public string Move;

    // ブレス
    public string Breath;

    // 着地
    public string Land;
}
