using UnityEngine;

/// <summary>
/// 闇光像のパラメータ
/// </summary>
public class DarkLightDemonParameter : MonsterParameter {

}
