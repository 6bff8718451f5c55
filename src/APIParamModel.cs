using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// スキル
/// </summary>
[Serializable]
public class SkillModel
{
    public int id;
    public string name;
    public string description;
    public string classname;
    public string attr;

    public string path;
    public int version;

    public string attr_array;
    public int skillType;
    public XorFloat rate = 1f;
    public XorFloat attr_rate = 0f;
    public XorFloat prob = 0f;
    public XorInt count = 0;
    public float rate2 = 1;

    public int level;

    // キャッシュ用変数(passiveSkillの場合のみ使用)
    [NonSerialized]
    private System.Attribute[] passiveSkillAttributeCache;

    // キャッシュ用変数
    [NonSerialized]
    Dictionary<AttackAttributes, float> attributesAttayCache;

    /// <summary>
    /// スキルタイプ
    /// </summary>
    /// <returns></returns>
    public SkillType GetSkillType()
    {
        // This is an unchecked cast, so an unknown skillType becomes an unnamed SkillType value
        // rather than an error.
        return (SkillType)skillType;
    }

    /// <summary>
    /// この名前はスキルとの互換性のため残している。
    /// パッシブスキル以外の時は、空の配列が返ってくる
    /// </summary>
    /// <returns></returns>
    public System.Attribute[] GetPassiveSkillAttributes()
    {
        // The result is cached on first call, including the empty array for an unknown classname,
        // so the error is logged once per instance and later changes to classname are not seen.
        // The cache is NonSerialized and is rebuilt after deserialization.
        if (this.passiveSkillAttributeCache == null)
        {
            var type = TypeHelper.GetType(this.classname, false);

            if (type == null)
            {
                UnityEngine.Debug.LogError("[PassiveSkillUtils] Unknown skill type. : " + this.classname);
                passiveSkillAttributeCache = new System.Attribute[0];
                return passiveSkillAttributeCache;
            }

            // Only strict subclasses of PassiveSkillBase return their attributes; IsSubclassOf is
            // false for PassiveSkillBase itself, so a classname naming the base class also gets
            // the empty array.
            if (type.IsSubclassOf(typeof(PassiveSkillBase)))
            {
                passiveSkillAttributeCache = type.GetCustomAttributes(false).Cast<System.Attribute>().ToArray();
            }
            else
            {
                // 非パッシブスキルの場合は、PassiveSkillAttributeを持っていない要素を返すと混乱するので空の配列を返す
                passiveSkillAttributeCache = new System.Attribute[0];
            }
        }
        return passiveSkillAttributeCache;
    }

    /// <summary>
    /// 投石スキルであるかを返す
    /// </summary>
    public bool IsSlingSkill
    {
        get
        {
            // Unlike GetPassiveSkillAttributes, this resolves through System.Type.GetType and is
            // not cached, so every read repeats the lookup. A name that does not resolve gives
            // false.
            var type = System.Type.GetType(classname);
            var result = false;
            if (type != null)
            {
                result = type.IsSubclassOf(typeof(SlingSkillBase));
            }
            return result;
        }
    }

    /// <summary>
    /// スキル発動なしであるかを返す
    /// </summary>
    public bool IsNone {
        get {
            // The name is compared with the localized NONE text, so the result depends on the
            // current language's string table.
            return this.name == GameString.GetString(Message.Common_msg.NONE);
        }
    }

    /// <summary>
    /// 追加の属性のディクショナリを返す
    /// </summary>
    /// <returns></returns>
    public Dictionary<AttackAttributes, float> GetMultipleAttributes()
    {
        // attr_array must be non-null. Each entry is an AttackAttributes name and a float joined
        // by ':', with entries separated by ','. Entries without exactly one ':' are skipped, so
        // an empty string gives an empty dictionary. An unknown name makes Enum.Parse throw, and a
        // repeated name makes Add throw.
        if (attributesAttayCache == null)
        {
            attributesAttayCache = new Dictionary<AttackAttributes, float>();
            var atts = attr_array.Split(',');
            if (atts != null && atts.Length > 0)
            {
                foreach (var att in atts)
                {
                    var att_data = att.Split(':');
                    if (att_data != null && att_data.Length == 2)
                    {
                        var type = (AttackAttributes)Enum.Parse(typeof(AttackAttributes), att_data[0]);
                        var value = 0f;
                        // If the number does not parse, TryParse leaves value at 0, so "Name:abc"
                        // is stored as 0.
                        float.TryParse(att_data[1], out value);
                        attributesAttayCache.Add(type, value);
                    }
                }
            }
        }
        return attributesAttayCache;
    }
}

/// <summary>
/// Battle/Home情報
/// </summary>
[Serializable]
public class SkillDataModel {

	public string asset;
	public int level;
}

[Serializable]
public class BattleEquipParamDataModel  : BaseModel<BattleEquipParamDataModel>{
	
	public int version;
	public List<WeaponComboRateModel> comborates;
    public List<WeaponSkillPointsModel> skillpoints;
}

/// <summary>
/// ウェポンコンボごとの段別比率
/// </summary>
[Serializable]
public class WeaponComboRateModel {
	public int weapon;
	public int rarity;
	public List<float> rates;
}

/// <summary>
/// 合成情報Model
/// </summary>
[Serializable]
public class CompoModel : BaseModel<CompoModel>
{
    public string skillLevelUpMessage = "ブレイブスキルを習得しました！";

    /// <summary>
    /// ユーザー情報
    /// </summary>
    public MyModel my;
    /// <summary>
    /// 合成後の装備
    /// </summary>
    public EquipmentModel compo;
    /// <summary>
    /// 合成に使用したユーザー装備
    /// </summary>
    public List<ItemModel> useUserItems;
    /// <summary>
    /// 合成費用
    /// </summary>
    public int totalMoney;
    /// <summary>
    /// 合成経験値
    /// </summary>
    public int totalExperience;
    /// <summary>
    /// 合成レベル上限情報
    /// </summary>
    public LevelingModel leveling;

    /// <summary>
    /// マネキンのモデル情報
    /// </summary>
    public List<EquipmentModel> mannequinModels;

    public bool bonusFlag;

    public CharaModel chara;

    /// <summary>
    /// 武器の種類を返す
    /// </summary>
    public EQUIPMENT_TYPE GetEquipmentType()
    {
        return this.compo.GetEquipmentType();
    }

    /// <summary>
    /// 合成前のパラメータを返す
    /// </summary>
    public int GetStartParameterValue()
    {
        return GetParameterValue(0);
    }

    /// <summary>
    /// 現在のレベルにおけるパラメーター値を返す
    /// </summary>
    /// <param name="currentLevel">現在のレベル</param>
    /// <returns></returns>
    public int GetCurrentParameterValue(int currentLevel)
    {
        var index = GetLevelArrayIndex(currentLevel);
        if (index < 0)
        {
            UnityEngine.Debug.LogError("Can't find level " + currentLevel + " in LevelingModel.");
            return -1;
        }

        return GetParameterValue(index);
    }

    /// <summary>
    /// 合成後のパラメータを返す
    /// </summary>
    public int GetEndParameterValue()
    {
        // Index 0 and the last index are the start and end of growth, so leveling.levels must not
        // be empty.
        return GetParameterValue(this.leveling.levels.Count - 1);
    }

    /// <summary>
    /// 装備のパラメータを返す
    /// </summary>
    private int GetParameterValue(int index)
    {
        // WEAPON reads atks, BODY reads defs, and HEAD and ACCESSORY both read hps. leveling.moves
        // is never read here. Any other type logs and returns -1, the same sentinel
        // GetCurrentParameterValue uses for a missing level.
        switch (this.compo.GetEquipmentType())
        {
            case EQUIPMENT_TYPE.WEAPON:
                return this.leveling.atks[index];
            case EQUIPMENT_TYPE.BODY:
                return this.leveling.defs[index];
            case EQUIPMENT_TYPE.HEAD:
            case EQUIPMENT_TYPE.ACCESSORY:
                return this.leveling.hps[index];
            default:
                UnityEngine.Debug.LogError("Unknown equipment type : " + this.compo.GetEquipmentType().ToString());
                return -1;
        }
    }

    /// <summary>
    /// 現在レベルのベースEXP割合を返す
    /// </summary>
    public int GetPreviousExpForCurrentLevel(int currentLevel)
    {
        // Unlike GetCurrentParameterValue, this does not check for -1, so currentLevel must be one
        // of leveling.levels. The same holds for the other EXP helpers below.
        var index = GetLevelArrayIndex(currentLevel);
        // compo holds the equipment after fusion, so subtracting totalExperience gives the
        // experience before fusion. For example, 1500 - 700 = 800. With a current-level threshold
        // of 500 this returns 300, and with 900 it returns 0.
        var prevExp = this.compo.currentExperience - this.totalExperience;
        if (prevExp > this.leveling.currentLevelExperiences[index])
        {
            return prevExp - this.leveling.currentLevelExperiences[index];
        }

        return 0;
    }

    /// <summary>
    /// 現在のレベルで加算されたEXPの割合を返す
    /// </summary>
    public float GetGainedExpRatioInCurrentLevel(int currentLevel)
    {
        // This guard keeps the division below from dividing by zero or a negative span. With 200
        // gained and a span of 500, the ratio is 0.4.
        if (GetNeccesaryExpForNextLevel(currentLevel) <= 0)
        {
            UnityEngine.Debug.LogError("GetNeccesaryExpForNextLevel() returns non-positive number. : currentLevel " + currentLevel);
            return -1f;
        }

        return (float)GetGainedExpInCurrentLevel(currentLevel) / (float)GetNeccesaryExpForNextLevel(currentLevel);
    }

    /// <summary>
    /// 現在のレベルで加算されたExpを返す
    /// </summary>
    /// <param name="currentLevel">現在のレベル</param>
    /// <returns></returns>
    public int GetGainedExpInCurrentLevel(int currentLevel)
    {
        var index = GetLevelArrayIndex(currentLevel);
        // The gain is clamped to the span of the level. With thresholds 500 and 1000, an
        // experience of 1500 gives 500 (full) and an experience of 700 gives 200.
        if (this.compo.currentExperience > this.leveling.nextLevelExperiences[index])
        {
            return this.leveling.nextLevelExperiences[index] - leveling.currentLevelExperiences[index];
        }

        return this.compo.currentExperience - leveling.currentLevelExperiences[index];
    }

    /// <summary>
    /// 次のレベルに行くために必要なEXPを返す
    /// </summary>
    /// <param name="currentLevel">現在のレベル</param>
    /// <returns></returns>
    public int GetNeccesaryExpForNextLevel(int currentLevel)
    {
        var index = GetLevelArrayIndex(currentLevel);
        return this.leveling.nextLevelExperiences[index] - this.leveling.currentLevelExperiences[index];
    }

    /// <summary>
    /// 現在のレベルにおける合計経験値を返す
    /// </summary>
    public int GetTotalExpForCurrentLevel(int currentLevel)
    {
        var index = GetLevelArrayIndex(currentLevel);
        return this.leveling.currentLevelExperiences[index];
    }

    /// <summary>
    /// 成長開始レベルを返す
    /// </summary>
    /// <returns></returns>
    public int GetStartLevel()
    {
        return this.leveling.levels[0];
    }

    /// <summary>
    /// 成長最終レベルを返す
    /// </summary>
    /// <returns></returns>
    public int GetEndLevel()
    {
        return this.leveling.levels[this.leveling.levels.Count - 1];
    }

    /// <summary>
    /// LevelingModelのlevelsのインデックスを返す
    /// </summary>
    /// <param name="currentLevel">現在のレベル</param>
    /// <returns></returns>
    private int GetLevelArrayIndex(int currentLevel)
    {
        // Returns -1 when the level is not listed. Every leveling list is indexed in parallel with
        // levels, so each list must be at least as long as levels.
        return this.leveling.levels.FindIndex((int lv) => lv == currentLevel);
    }
}

/// <summary>
/// 合成情報Model（成長限界値）
/// </summary>
[Serializable]
public class LevelingModel
{
    /// <summary>
    /// レベル配列
    /// </summary>
    public List<int> levels = new List<int>();
    /// <summary>
    /// 武器用攻撃配列
    /// </summary>
    public List<int> atks = new List<int>();
    /// <summary>
    /// 武器用命中配列
    /// </summary>
    public List<int> moves = new List<int>();
    /// <summary>
    /// 防具用防御配列
    /// </summary>
    public List<int> defs = new List<int>();
    /// <summary>
    /// アクセサリ用HP配列
    /// </summary>
    public List<int> hps = new List<int>();
    /// <summary>
    /// 次のレベルになるのに必要なExp
    /// </summary>
    public List<int> nextLevelExperiences = new List<int>();
    /// <summary>
    /// 現在のレベルになるのに必要なExp
    /// </summary>
    public List<int> currentLevelExperiences = new List<int>();
}

/// <summary>
/// 合成率
/// </summary>
[Serializable]
public class CompoRateModel : BaseModel<CompoRateModel> {

    /// <summary>
    /// 	ベース武器レアリティ
    /// </summary>
    public int baseMaterial;

    /// <summary>
    ///  ペア武器レアリティ
    ///  </summary>
    public int pairMaterial;

    /// <summary>
    /// 金の排出率
    /// </summary>
    public int rate;

}

/// <summary>
/// 【API】消費アイテム情報取得
/// </summary>
[Serializable]
public class ConsumableModels : BaseModel<ConsumableModels>
{

	/// <summary>
	/// 消費アイテム情報
	/// </summary>
    public List<ConsumableModel> consumables;

    /// <summary>
    /// This is declared explicitly because adding the list constructor removes the implicit
    /// parameterless one.
    /// </summary>
    public ConsumableModels()
    {
        
    }

    public ConsumableModels(List<ConsumableModel> consumables)
    {
        this.consumables = consumables;
    }
}

/// <summary>
/// 消費アイテム情報
/// </summary>
[Serializable]
public class ConsumableModel
{
	/// <summary>
	/// id
	/// </summary>
	public int id;
	/// <summary>
	/// 名称
	/// </summary>
	public string name;
	/// <summary>
	/// 説明
	/// </summary>
	public string desc;
	/// <summary>
	/// アイテム効果モデル
	/// </summary>
	public string model;
	/// <summary>
	/// 更新日付
	/// </summary>
	public int modelVersion;

	/// <summary>
	/// 所持数
	/// </summary>
	public int count = 1;
	
	/// <summary>
	/// モデル名を返す
	/// </summary>
	/// <param name="withoutExtention">拡張子をつける場合はfalse</param>
	/// <returns></returns>
	public string GetModelName(bool withoutExtention = false)
	{
		if (withoutExtention)
		{
			// GetFileNameWithoutExtension also drops the directory, so "items/potion.prefab"
			// becomes "potion". With false the stored path is returned unchanged.
			return System.IO.Path.GetFileNameWithoutExtension(this.model);
		}
		return this.model;
	}
	
	/// <summary>
	/// モデルのバージョンを返す
	/// </summary>
	/// <returns></returns>
	public int GetModelVersion()
	{
		return this.modelVersion;
	}
}

/// <summary>
/// 【API】消費アイテム使用
/// </summary>
[Serializable]
public class ConsumableUseModel : BaseModel<ConsumableUseModel>{

	/// <summary>
	/// ユーザー情報
	/// </summary>
	public MyModel my;

	/// <summary>
	/// 拡張ユーザー情報
	/// </summary>
	public MyExtModel myext;

	/// <summary>
	/// 消費アイテム情報
	/// </summary>
	public List<ConsumableModel> consumables;
}

/// <summary>
/// 【API】協力プレイ検索
/// </summary>
[Serializable]
public class CoopFindModel : BaseModel<CoopFindModel>{

	/// <summary>
	/// 協力プレイ情報
	/// </summary>
	public UserLobby userLobby;

	/// <summary>
	/// ユーザー情報
	/// </summary>
	public MyModel my;

	/// <summary>
	/// チュートリアル状態
	/// </summary>
	public int tutorialFlag;
	
	/// <summary>
	/// マルチプレイ可能
	/// trueの場合 マルチプレイ可能
	/// falseの場合 マルチプレイ不可能
	/// </summary>
	public bool canMultiPlay = true;
}

/// <summary>
/// 【API】協力プレイ招待
/// </summary>
[Serializable]
public class CoopInviteModel : BaseModel<CoopInviteModel>{

}


/// <summary>
/// API取得情報Model NodeのURL取得API
/// </summary>
public class CoopNodeGetModel : BaseModel<CoopNodeGetModel>{
	public UserLobby userLobby;
}

/// <summary>
/// デバッグ用入金API
/// </summary>
[Serializable]
public class DebugDepositGoldModel : BaseModel<DebugDepositGoldModel> {

	/// <summary>
	/// 上限を超えているかどうか
	/// </summary>
	public bool overLimit;
	
	/// <summary>
	/// 合計Ｙen
	/// </summary>
	public int sumDepositYen;
	
	/// <summary>
	/// 拡張ユーザー情報
	/// </summary>
	public MyExtModel myExt;
}

/// <summary>
/// 【API】サポーターから外れる
/// </summary>
[Serializable]
public class DeletefollowerModel : BaseModel<DeletefollowerModel> {

	/// <summary>
	/// 削除結果
	/// </summary>
	public string result;

	/// <summary>
	/// ユーザー情報
	/// </summary>
	public MyModel my;
}


/// <summary>
/// ダンジョンIDリスト（エンドレス含む）
/// </summary>
[Serializable]
public class DungeonidsModel : BaseModel<DungeonidsModel>{
	
	/// <summary>
	/// ダンジョンIDリスト
	/// </summary>
	public List<int> dungeonids;
	
	public bool specialFlag;
	public int rewardItemType;
	public string rewardItemAttributes;
	
	public string questName;

	/// <summary>
	/// バナー画像のパス
	/// </summary>
	/// <value>The banner path.</value>
	public string bannerPath;

	/// <summary>
	/// バナーリンクタイプ
	/// </summary>
	/// <value>The type of the link.</value>
	public int linkType;
	
	/// <summary>
	/// バナー選択時に遷移する最新情報ID
	/// </summary>
	public int bn;

	public int bannerExpire;

	/// <summary>
	/// ワールドパーツアセットのバージョン.
	/// </summary>
	public int wpabv;

	/// <summary>
	/// キャラ作成アセットのバージョン
	/// </summary>
	public int cfpabv;

	/// <summary>
	/// ワールドパーツアセットバンドルのパス.
	/// </summary>
	public string wpabp = string.Empty;

	/// <summary>
	/// キャラ作成アセットのパス
	/// </summary>
	public string cfpabp = string.Empty;

	/// <summary>
	/// キャラ作成テクスチャアセットのバージョン
	/// </summary>
	public int cftabv;

	/// <summary>
	/// キャラ作成テクスチャアセットのパス
	/// </summary>
	public string cftabp = string.Empty;

	/// <summary>
	/// バナー選択時に遷移する最新情報ID
	/// </summary>
	public int bannerNewsId {
		get {
			// bannerNewsId is an alias of bn, so writing either one changes both.
			return this.bn;
		}
		set {
			bn = value;
		}
	}

	/// <summary>
	/// バナーリンクタイプ
	/// </summary>
	/// <value>The type of the link.</value>
	public HomeBannerLinkType bannerLinkType {
		get {
			// The int is cast without a range check, so server values outside HomeBannerLinkType
			// pass through as unnamed enum values.
			return (HomeBannerLinkType)this.linkType;
		}
	}

	/// <summary>
	/// ワールドパーツアセットバンドルのパスを返す
	/// </summary>
	public string WorldPartsAssetBundlePath {
		get {
			return this.wpabp;
		}
	}

	/// <summary>
	/// ワールドパーツアセットのバージョンを返す
	/// </summary>
	public int WorldPartsAssetBundleVersion {
		get {
			return this.wpabv;
		}
	}

	/// <summary>
	/// キャラ作成アセットのパス
	/// </summary>
	public string CharaFaceParamAssetBundlePath {
		get {
			return this.cfpabp;
		}
	}

	/// <summary>
	/// キャラ作成アセットのバージョンを返す
	/// </summary>
	public int CharaFaceParamAssetBundleVersion {
		get {
			return this.cfpabv;
		}
	}

	/// <summary>
	/// キャラ作成テクスチャアセットのパス
	/// </summary>
	public string CharaFaceTextureAssetBundlePath {
		get {
			return this.cftabp;
		}
	}

	/// <summary>
	/// キャラ作成テクスチャアセットのバージョンを返す
	/// </summary>
	public int CharaFaceTextureAssetBundleVersion {
		get {
			return this.cftabv;
		}
	}
}
