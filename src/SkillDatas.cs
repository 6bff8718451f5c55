/*
 * ScriptableObject assets that each hold a serialized list of skill entries for one weapon or
 * effect type and return the entry for a given skill level. The abstract base stores the ult type
 * and a class name. Each subclass keeps a typed list and implements GetSkillData with the same
 * lookup: it filters by SkillLevel and takes the first match, or null when nothing matches.
 * Callers work through the base type and receive the entries upcast to SkillData.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// 各武器が実装しているスキル情報かを格納するベースクラス
/// </summary>
public abstract class SkillDatas : ScriptableObject
{
	/// 武器の種類
    [SerializeField]
    private ULT_TYPE    m_UltType;
    /// スキルのクラス名
    [SerializeField]
    protected  string   m_ClassName;

    /// <summary>
    /// Has no setter, so the value comes only from the serialized asset data.
    /// </summary>
    public ULT_TYPE UltTYpe { get { return m_UltType; } }

    /// <summary>
    /// スキルを管理しているListを取得する
    /// </summary>
    public virtual List<SkillData> Skills { get { return null; } }

    /// <summary>
    /// エディター以下のスキルのクラス名
    /// </summary>
    public string ClassName { get { return m_ClassName; } }

    /// <summary>
    /// 武器毎に各スキルレベルのスキルデータを返す
    /// </summary>
    public abstract SkillData GetSkillData(ULT_LEVEL ultLevel);
}

/// <summary>
/// バンパータイプのスキルリストの定義
/// </summary>
public class BumperSkillDatas : SkillDatas
{
    /// <summary>
    /// This typed list is edited on the asset; list order matters because the lookup returns the
    /// first entry for each level.
    /// </summary>
    [SerializeField]
    private List<BumperSkillData> m_Skills;

    /// <summary>
    /// Scans the list in order. With duplicate levels the earliest entry wins, and a level that is
    /// absent returns null, so callers must check the result. For example, entries with levels [A,
    /// B, B] queried for B return the second entry.
    /// </summary>
    public override SkillData GetSkillData(ULT_LEVEL ultLevel)
    {
		var listSkillData = m_Skills.Where( c => c.SkillLevel == ultLevel );
		return listSkillData.FirstOrDefault();
	}
}

/// <summary>
/// 金槌タイプのスキルリストの定義
/// </summary>
public class HammerSkillDatas : SkillDatas
{
    [SerializeField]
    private List<HammerSkillData> m_Skills;

    /// <summary>
    /// Uses the same first-match lookup over the hammer entries and returns the result upcast to
    /// SkillData.
    /// </summary>
    public override SkillData GetSkillData(ULT_LEVEL ultLevel)
    {
		var listSkillData = m_Skills.Where( c => c.SkillLevel == ultLevel );
		return listSkillData.FirstOrDefault();
	}
}

/// <summary>
/// 槍タイプのスキルリストの定義
/// </summary>
public class LanceSkillDatas : SkillDatas
{
    [SerializeField]
    private List<LanceSkillData> m_Skills;

    public override SkillData GetSkillData(ULT_LEVEL ultLevel)
    {
		var listSkillData = m_Skills.Where( c => c.SkillLevel == ultLevel );
		return listSkillData.FirstOrDefault();
	}
}

/// <summary>
/// 刃タイプのスキルんリストの定義
/// </summary>
public class BladeSkillDatas : SkillDatas
{
    [SerializeField]
    private List<BladeSkillData> m_Skills;

    /// <summary>
    /// Returns a BladeSkillData upcast to SkillData; callers that need AttackRadius or EffectLevel
    /// must cast it back.
    /// </summary>
    public override SkillData GetSkillData(ULT_LEVEL ultLevel)
    {
		var listSkillData = m_Skills.Where( c => c.SkillLevel == ultLevel );
		return listSkillData.FirstOrDefault();
    }
}

/// <summary>
/// グローブタイプのスキルリストの定義
/// </summary>
public class GloveSkillDatas : SkillDatas
{
    [SerializeField]
    private List<GloveSkillData> m_Skills;

    public override SkillData GetSkillData(ULT_LEVEL ultLevel)
    {
		var listSkillData = m_Skills.Where( c => c.SkillLevel == ultLevel );
		return listSkillData.FirstOrDefault();
	}
}

/// <summary>
/// 盾タイプのスキルリストの定義
/// </summary>
public class ShieldSkillDatas : SkillDatas
{
    [SerializeField]
    private List<ShieldSkillData> m_Skills;

    /// <summary>
    /// Shield entries carry only the base fields, so a match here supplies the level, aura type and
    /// camera data.
    /// </summary>
    public override SkillData GetSkillData(ULT_LEVEL ultLevel)
    {
		var listSkillData = m_Skills.Where( c => c.SkillLevel == ultLevel );
		return listSkillData.FirstOrDefault();
	}
}

/// <summary>
/// 杖タイプのスキルリストの定義
/// </summary>
public class RodSkillDatas : SkillDatas
{
    [SerializeField]
    private List<RodSkillData> m_Skills;

    public override SkillData GetSkillData(ULT_LEVEL ultLevel)
    {
        // Where is lazy: the filter runs only when FirstOrDefault enumerates it, and it stops at
        // the first match.
        var listSkillData = m_Skills.Where( c => c.SkillLevel == ultLevel );

        return listSkillData.FirstOrDefault();
    }
}

/// <summary>
/// 魔法タイプのスキルリストの定義
/// </summary>
public class MagicSkillDatas : SkillDatas
{
    [SerializeField]
    private List<MagicSkillData> m_Skills;

    public override SkillData GetSkillData(ULT_LEVEL ultLevel)
    {
		var listSkillData = m_Skills.Where( c => c.SkillLevel == ultLevel );
		return listSkillData.FirstOrDefault();
	}
}

/// <summary>
/// 毒タイプのスキルリストの定義
/// </summary>
public class PoisonSkillDatas : SkillDatas
{
    [SerializeField]
    private List<PoisonSkillData> m_Skills;

    /// <summary>
    /// Poison entries add Turns and PercentDamage; cast the result to read them.
    /// </summary>
    public override SkillData GetSkillData(ULT_LEVEL ultLevel)
    {
        var listSkillData = m_Skills.Where( c => c.SkillLevel == ultLevel );

        return listSkillData.FirstOrDefault();
    }
}

/// <summary>
/// バフタイプのスキルリストの定義
/// </summary>
public class BuffSkillDatas : SkillDatas
{
    [SerializeField]
    private List<BuffSkillData> m_Skills;

    public override SkillData GetSkillData(ULT_LEVEL ultLevel)
    {
        var listSkillData = m_Skills.Where( c => c.SkillLevel == ultLevel );

        return listSkillData.FirstOrDefault();
    }
}

/// <summary>
/// 回復タイプのスキルリストの定義
/// </summary>
public class HealingSkillDatas : SkillDatas
{
    [SerializeField]
    private List<HealingSkillData> m_Skills;

    public override SkillData GetSkillData(ULT_LEVEL ultLevel)
    {
        // Returns null when no healing entry has the requested level.
        var listSkillData = m_Skills.Where( c => c.SkillLevel == ultLevel );
		
        return listSkillData.FirstOrDefault();
    }
}
