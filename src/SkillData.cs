/*
 * Serializable skill data types: a name and info text pair with a copy method and a language enum,
 * a base record of level, aura type and camera cut-in data, and an attack variant that adds an
 * attack value. Level and aura type have no setters, so they come only from serialized data. Class
 * name, name and description are private and unserialized, so they change only through their
 * setters.
 */
using UnityEngine;

/// <summary>
/// UIに表示するスキルの文字列を格納しているStruct
/// </summary>
[System.Serializable]
public class SkillText
{

	[SerializeField]
	private string m_name = string.Empty;
    [SerializeField]
	private string m_info = string.Empty;
	
    public string name { get { return m_name; } set { m_name = value; } }
    public string info { get { return m_info; } set { m_info = value; } }

    /// <summary>
    /// Copies both strings through the source's getters, so src must not be null.
    /// </summary>
    public void CopyFrom(SkillText src)
    {
        m_name = src.name;
        m_info = src.info;
    }

    /// <summary>
    /// Max sits after the real languages, so (int)Max equals their count, which is 2.
    /// </summary>
    public enum Language
    {
        Japanese,
        English,

        Max,
    }

}

/// <summary>
/// スキルのレベルなどを格納しているクラス
/// </summary>
[System.Serializable]
public class SkillData
{
	/// スキルのクラス名
    private string        m_ClassName;
    /// スキルのレベル
    [SerializeField]
    private ULT_LEVEL     m_SkillLevel;
    /// 付加能力の種類
    [SerializeField]
    private AURA_EFFECT_TYPE  m_AuraEffectType;
    /// スキルのカットイン・カメラ演出
    [SerializeField]
    private CameraAnimeSceneData  m_cameraAnimeSceneData;

    /// スキルの名前
    private string        m_Name;
    /// スキルの説明文
    private string        m_Description;

    public string ClassName { get { return m_ClassName; } set { m_ClassName = value; } }
    public ULT_LEVEL SkillLevel { get { return m_SkillLevel; } }
    public AURA_EFFECT_TYPE AuraEffectType { get { return m_AuraEffectType; } }
    public CameraAnimeSceneData cameraAnimeSceneData { get { return m_cameraAnimeSceneData; } set { m_cameraAnimeSceneData = value; } }
    public string Name { get { return m_Name; } set { m_Name = value; } }
    public string Description { get { return m_Description; } set { m_Description = value; } }
}


/// <summary>
/// 攻撃タイプのスキル情報がになる
/// </summary>
public class AttackSkillData : SkillData
{
    public float		Attack;
}
