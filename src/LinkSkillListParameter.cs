using UnityEngine;

/// <summary>
/// リンクスキルのデータを集めたリスト
/// </summary>
public class LinkSkillListParameter : ScriptableObject
{

}
