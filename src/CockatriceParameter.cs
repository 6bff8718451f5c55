using UnityEngine;

/// <summary>
/// コカトリスのパラメータ
/// </summary>
public class CockatriceParameter : MonsterParameter {
}
