/*
 * Holds the state saved when a battle is interrupted, so that it can be resumed. BattleSaveModel
 * gathers the quest identity, rewards dropped so far, turn and phase counters, achievement
 * statistics, per-character restoration data, action-order entries and each player's loadout. Most
 * classes are passive property bags whose [SerializeField] fields let Unity's serializer store
 * them. AchievementParams has real behaviour: several setters only ever raise their value, and two
 * methods flatten the counters into comma-separated strings in a fixed order. PlayerInfo copies to
 * and from PlayerParameter, and StageObjectStatus looks up values by key in nested restoration
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


/// <summary>
/// 中断時のセーブ情報格納用モデル
/// </summary>
[Serializable]
public class BattleSaveModel
{
	[SerializeField] private int m_phaseId;
	[SerializeField] private string m_Token;
	[SerializeField] private string m_EventToken;
	[SerializeField] private QuestInfo m_QuestInfo;
	[SerializeField] private QuestRewardStatus m_RewardInfo;
	[SerializeField] private QuestPhaseStatus m_PhaseStatus;
	[SerializeField] private AchievementParams m_AchievementParams;
	/// <summary>
	/// Snapshot per character; read back through StageObjectStatus.ContainsKey and GetValue.
	/// </summary>
	[SerializeField] private StageObjectStatus[] m_StageObjectStatus;
	[SerializeField] private SpeedCountStatus[] m_SpeedCountStatus;
	[SerializeField] private int[] m_StatusRingCharaIds;
	[SerializeField] private int m_NextStageObjectId;
	[SerializeField] private int[] m_CurrentDiePlayerIds;
	[SerializeField] private bool m_IsCoop;
	[SerializeField] private PlayerInfo[] m_PlayerParameters;
	[SerializeField] private bool m_IsLobbyOwner;
	[SerializeField] private string m_ContinueToken;
	[SerializeField] private int m_ExtraCount;
	[SerializeField] private int m_RescuedUserId;
	[SerializeField] private int m_CurrentTurnNo;
    /// <summary>
    /// Unlike its neighbours this field has no [SerializeField], so Unity's serializer does not
    /// write or read LimitTurn with the rest of the save.
    /// </summary>
    private int m_LimitTurn;
    [SerializeField] private int m_LimitType;

	[SerializeField] private int m_DestructionRate;
	[SerializeField] private int m_DestructionParts;
	/// <summary>
	/// Both dictionaries start empty rather than null, so callers can add entries without a null
	/// check unless a setter has assigned null. Unity's built-in serializer does not handle
	/// Dictionary fields.
	/// </summary>
	private Dictionary<string, int> m_LinkSkillEnemy = new Dictionary<string, int>();
	private Dictionary<int, int> m_DestroyedGimmicks = new Dictionary<int, int>();

	public int PhaseId 
	{
		get { return m_phaseId; }
		set { m_phaseId = value; }
	}
	public string Token
	{
		get { return m_Token; }
		set { m_Token = value; }
	}
	public string EventToken {
		get { return m_EventToken; }
		set { m_EventToken = value; }
	}
	public QuestInfo QuestInfo 
	{
		get { return m_QuestInfo; }
		set { m_QuestInfo = value; }
	}
	public QuestRewardStatus RewardInfo 
	{
		get { return m_RewardInfo; }
		set { m_RewardInfo = value; }
	}
	public QuestPhaseStatus PhaseStatus 
	{
		get { return m_PhaseStatus; }
		set { m_PhaseStatus = value; }
	}
	public AchievementParams AchievementParams 
	{
		get { return m_AchievementParams; }
		set { m_AchievementParams = value; }
	}
	public StageObjectStatus[] StageObjectStatus
	{
		get { return m_StageObjectStatus; }
		set { m_StageObjectStatus = value; }
	}
	public SpeedCountStatus[] SpeedSountStatus
	{
		get { return m_SpeedCountStatus; }
		set { m_SpeedCountStatus = value; }
	}
	public int [] StatusRingCharaIds{
		get {return m_StatusRingCharaIds;}
		set {m_StatusRingCharaIds = value;}
	}
	public int NextStageObjectId {
		get { return m_NextStageObjectId; }
		set { m_NextStageObjectId = value; }
	}
	public int[] CurrentDiePlayerIds {
		get { return m_CurrentDiePlayerIds; }
		set { m_CurrentDiePlayerIds = value; }
	}
	public bool IsCoop {
		get { return m_IsCoop; }
		set { m_IsCoop = value; }
	}
	public PlayerInfo[] PlayerParameters {
		get { return m_PlayerParameters; }
		set { m_PlayerParameters = value; }
	}
	public bool IsLobbyOwner {
		get { return m_IsLobbyOwner; }
		set { m_IsLobbyOwner = value; }
	}
	public string ContinueToken {
		get { return m_ContinueToken; }
		set { m_ContinueToken = value; }
	}
	public int ExtraCount
	{
		get { return m_ExtraCount; }
		set { m_ExtraCount = value; }
	}
	public int RescuedUserId {
		get { return m_RescuedUserId; }
		set { m_RescuedUserId = value; }
	}
	public int CurrentTurnNo
	{
		get { return m_CurrentTurnNo; }
		set { m_CurrentTurnNo = value; }
	}
	public int LimitTurn {
		get { return m_LimitTurn; }
		set { m_LimitTurn = value; }
	}
	public int LimitType {
		get { return m_LimitType; }
		set { m_LimitType = value; }
	}

	public int DestructionRate {
		get { return m_DestructionRate; }
		set { m_DestructionRate = value; }
	}
	public int DestructionParts {
		get { return m_DestructionParts; }
		set { m_DestructionParts = value; }
	}

	public Dictionary<string, int> LinkSkillEnemy {
		get { return m_LinkSkillEnemy; }
		set { m_LinkSkillEnemy = value; }
	}
	public Dictionary<int, int> DestroyedGimmicks {
		get { return m_DestroyedGimmicks; }
		set { m_DestroyedGimmicks = value; }
	}
}

/// <summary>
/// クエスト情報格納用モデル
/// </summary>
[Serializable]
public class QuestInfo
{
	/// <summary>
	/// These private fields carry no [SerializeField], so Unity's serializer does not store them.
	/// </summary>
	private string m_QuestId;
	private string m_PartnerId;
	private bool m_IsTower;
	private bool m_IsFinalQuest;
	private bool m_IsBossStage;

	public QuestInfo()
	{
	}

	/// <summary>
	/// Sets only the ids and the tower flag; IsFinalQuest and IsBossStage stay false. The
	/// parameterless constructor leaves both ids null as well.
	/// </summary>
	public QuestInfo(string questId, string partnerId, bool isTower)
	{
		QuestId = questId;
		PartnerId = partnerId;
		IsTower = isTower;
	}

	public string QuestId
	{
		get { return m_QuestId; }
		set { m_QuestId = value; }
	}
	public string PartnerId
	{
		get { return m_PartnerId; }
		set { m_PartnerId = value; }
	}
	public bool IsTower
	{
		get { return m_IsTower; }
		set { m_IsTower = value; }
	}
	public bool IsFinalQuest
	{
		get { return m_IsFinalQuest; }
		set { m_IsFinalQuest = value; }
	}
	public bool IsBossStage
	{
		get { return m_IsBossStage; }
		set { m_IsBossStage = value; }
	}
}

[Serializable]
public class QuestInitialInfo
{
	/// <summary>
	/// Only m_StatusRingCharaIds is marked [SerializeField]; Unity's serializer skips the other two
	/// private fields.
	/// </summary>
	private List<StageObjectStatus> m_StageObjectStatus;
	private int[] m_DiePlayerIds;
	[SerializeField] private int[] m_StatusRingCharaIds;

	public QuestInitialInfo()
	{
	}

	public List<StageObjectStatus> StageObjectStatus
	{
		get { return m_StageObjectStatus; }
		set { m_StageObjectStatus = value; }
	}
	public int[] DiePlayerIds {
		get { return m_DiePlayerIds; }
		set { m_DiePlayerIds = value; }
	}
	public int [] StatusRingCharaIds{
		get {return m_StatusRingCharaIds;}
		set {m_StatusRingCharaIds = value;}
	}
}

// プレイヤーの状態
[Serializable]
public class StageObjectStatus
{
	[SerializeField] private PLAYER_TYPE m_PlayerType;
	[SerializeField] private int m_CharaId;
	[SerializeField] private RestorationStruct[] m_Status;

    /// <summary>
    /// ToArray copies the list, so later adds or removes on the caller's list do not change this
    /// snapshot; passing a null list throws.
    /// </summary>
    public StageObjectStatus(int charaId, PLAYER_TYPE player_type, List<RestorationStruct> status)
	{
		m_PlayerType = player_type;
        m_CharaId = charaId;
        m_Status = status.ToArray();
	}
	
	public PLAYER_TYPE PlayerType
	{
		get { return m_PlayerType; }
		set { m_PlayerType = value; }
	}
	public int CharaId
	{
		get { return m_CharaId; }
		set { m_CharaId = value; }
	}
	public RestorationStruct[] Status
	{
		get { return m_Status; }
		set { m_Status = value; }
	}

    /// <summary>
    /// Searches exactly one level deep. Each top-level entry whose obj is a
    /// List&lt;RestorationStruct&gt; is scanned for an entry whose key equals the argument.
    /// Top-level entries holding anything else are skipped, and their own keys are never compared.
    /// A null Status throws.
    /// </summary>
    public bool ContainsKey(string key)
    {
        foreach (var rs in m_Status)
        {
            var value = rs.obj as List<RestorationStruct>;
            if (value == null)
                continue;
            if (value.Where(r => r.key == key).Count() > 0)
                return true;
        }
        return false;
    }
    /// <summary>
    /// Uses the same one-level search as ContainsKey; the first matching list wins. On a match it
    /// casts that entry's obj to T, and the cast throws if obj is not a T; a boxed value type must
    /// be read as its exact type. With no match it returns false and leaves val untouched, so
    /// callers should preload a default. Example: Status holding one list [{key "hp", obj 5}] and
    /// GetValue&lt;int&gt;("hp", ref v) set v to 5 and return true.
    /// </summary>
    public bool GetValue<T>(string key, ref T val)
    {
        foreach (var rs in m_Status)
        {
            var value = rs.obj as List<RestorationStruct>;
            if (value == null)
                continue;
            var matched = value.Where(r=> r.key == key);
            if (matched.Count() > 0)
            {
                val = (T)matched.FirstOrDefault().obj;
                return true;
            }
        }
        return false;
    }
}

[Serializable]
public class QuestRewardStatus
{
	[SerializeField] private int m_DroppedItemModelIdx;
	[SerializeField] private int m_DroppedItemCount;
	[SerializeField] private int m_DroppedCoinCount;
	[SerializeField] private int m_DroppedEquipmentCount;
	/// <summary>
	/// Starts at -1 while every other field here starts at 0, so a new instance reports -1 until a
	/// value is assigned.
	/// </summary>
	[SerializeField] private int m_DroppedEquipmentCharaID = -1;

	public int DroppedItemModelIdx
	{
		get { return m_DroppedItemModelIdx; }
		set { m_DroppedItemModelIdx = value; }
	}
	public int DroppedItemCount
	{
		get { return m_DroppedItemCount; }
		set { m_DroppedItemCount = value; }
	}
	public int DroppedCoinCount
	{
		get { return m_DroppedCoinCount; }
		set { m_DroppedCoinCount = value; }
	}
	public int DroppedEquipmentCharaID
	{
		get { return m_DroppedEquipmentCharaID; }
		set { m_DroppedEquipmentCharaID = value; }
	}
	public int DroppedEquipmentCount
	{
		get { return m_DroppedEquipmentCount; }
		set { m_DroppedEquipmentCount = value; }
	}
}

[Serializable]
public class QuestPhaseStatus
{
	[SerializeField] private int m_TurnNo;

	public int TurnNo
	{
		get { return m_TurnNo; }
		set { m_TurnNo = value; }
	}
}

[Serializable]
public class AchievementParams
{
	[SerializeField] private long max_damage;
	[SerializeField] private int max_combo_num;
	[SerializeField] private int max_combo_link_num;
	[SerializeField] private int current_combo_link_num;
	[SerializeField] private long user_damage;
	[SerializeField] private int dualCombo_num;
	[SerializeField] private int sling_skill_num;
	[SerializeField] private int my_attack_num;
	[SerializeField] private int total_attack_num;
	/// <summary>
	/// combo_link_succeeded and current_defeat_num lack [SerializeField], so they are not saved
	/// with the other counters.
	/// </summary>
	private bool combo_link_succeeded;
	[SerializeField] private int combo_link_failure_num;
	[SerializeField] private int die_num;
	[SerializeField] private int poisoned_num;
	[SerializeField] private int eaten_num;
	[SerializeField] private int max_defeat_num;
	private int current_defeat_num;
	[SerializeField] private int use_solo_slingskill_num;
    [SerializeField] private int abnormal_state_num;
    [SerializeField] private int missing_combo_num;
    [SerializeField] private int turn_number;

	/// <summary>
	/// Builds a fresh 19-element array through paramArray on each call and joins it with commas and
	/// no spaces. Slot positions are fixed, so inserting, removing or reordering a slot shifts
	/// every later value. Slots 14 to 17 repeat earlier counters. Example: with only MaxComboNum at
	/// 3, the result begins "3,0,0,".
	/// </summary>
	public string GetSendParamString()
	{
		return string.Join(",", paramArray);
	}

	private string[] paramArray
	{
		get
		{
			return new string[] {
				MaxComboNum.ToString(),
				MaxComboLinkNum.ToString(),
				MaxDamage.ToString(),
				UserDamage.ToString(),
				DualComboNum.ToString(),
				SlingSkillNum.ToString(),
				ComboLinkFailureNum.ToString(),
				MyAttackNum.ToString(),
				TotalAttackNum.ToString(),
				DieNum.ToString(),
				PoisonedNum.ToString(),
				EatenNum.ToString(),
				MaxDefeatNum.ToString(),
                DieNum.ToString(),		// escape_num(互換用)
		        SlingSkillNum.ToString(), // escape_num(互換用)
			    AbnormalStateNum.ToString(),// damage_check(互換用)
			    EatenNum.ToString(), // poisoned_gimmick_num(互換用)
                MissingComboNum.ToString(),
                TurnNumber.ToString(),
			};
		}
	}

    /// <summary>
    /// Joins 13 values in the same order as the first 13 slots of GetSendParamString, except slot
    /// 7, which holds MissingComboNum instead of ComboLinkFailureNum. CurrentComboLinkNum,
    /// ComboLinkSucceeded, CurrentDefeatNum and UseSoloSlingSkillNum appear in neither string.
    /// </summary>
    public string GetAchievementResultString()
    {
        string[] p = new string[] {
				MaxComboNum.ToString(),
				MaxComboLinkNum.ToString(),
				MaxDamage.ToString(),
				UserDamage.ToString(),
				DualComboNum.ToString(),
				SlingSkillNum.ToString(),
				MissingComboNum.ToString(),
				MyAttackNum.ToString(),
				TotalAttackNum.ToString(),
				DieNum.ToString(),
				PoisonedNum.ToString(),
				EatenNum.ToString(),
				MaxDefeatNum.ToString(),
			};
        return string.Join(",", p);
    }

    /// <summary>
    /// High-water mark: the setter keeps the larger of the stored and assigned values. Assigning
    /// 300 after 500 leaves 500, so the property can never lower it. MaxComboNum, MaxComboLinkNum
    /// and MaxDefeatNum follow the same rule.
    /// </summary>
    public long MaxDamage 
	{
		get { return max_damage; }
		set { 
            if(max_damage < value) max_damage = value; 
        }
	}
	public int MaxComboNum
	{
		get { return max_combo_num; }
		set { 
            if(max_combo_num < value) max_combo_num = value; 
        }
	}
	public int MaxComboLinkNum
	{
		get { return max_combo_link_num; }
		set { 
            if(max_combo_link_num < value) max_combo_link_num = value; 
        }
	}
	/// <summary>
	/// Stores the running value unconditionally, then offers it to MaxComboLinkNum. Setting 3, then
	/// 5, then 0 leaves current at 0 and max at 5.
	/// </summary>
	public int CurrentComboLinkNum
	{
		get { return current_combo_link_num; }
		set { 
            current_combo_link_num = value; 
            MaxComboLinkNum = current_combo_link_num;
        }
	}
	public long UserDamage
	{
		get { return user_damage; }
		set { user_damage = value; }
	}
	public int DualComboNum
	{
		get { return dualCombo_num; }
		set { dualCombo_num = value; }
	}
	public int SlingSkillNum
	{
		get { return sling_skill_num; }
		set { sling_skill_num = value; }
	}
	public int MyAttackNum
	{
		get { return my_attack_num; }
		set { my_attack_num = value; }
	}
	public int TotalAttackNum
	{
		get { return total_attack_num; }
		set { total_attack_num = value; }
	}
	public bool ComboLinkSucceeded
	{
		get { return combo_link_succeeded; }
		set { combo_link_succeeded = value; }
	}
	/// <summary>
	/// Assignments are dropped while MaxComboNum is zero or less, so MaxComboNum must be raised
	/// before failures are recorded. Once it is positive, any value, including a lower one, is
	/// stored.
	/// </summary>
	public int ComboLinkFailureNum
	{
		get { return combo_link_failure_num; }
		set { 
            if(MaxComboNum > 0) combo_link_failure_num = value; 
        }
	}
	public int DieNum
	{
		get { return die_num; }
		set { die_num = value; }
	}
	public int PoisonedNum
	{
		get { return poisoned_num; }
		set { poisoned_num = value; }
	}
	public int EatenNum
	{
		get { return eaten_num; }
		set { eaten_num = value; }
	}
	public int MaxDefeatNum
	{
		get { return max_defeat_num; }
		set { 
            if(max_defeat_num< value) max_defeat_num = value; 
        }
	}
	/// <summary>
	/// Unlike CurrentComboLinkNum, this setter does not update its maximum; callers must assign
	/// MaxDefeatNum themselves.
	/// </summary>
	public int CurrentDefeatNum
	{
		get { return current_defeat_num; }
		set { current_defeat_num = value; }
	}
	public int UseSoloSlingSkillNum
	{
		get { return use_solo_slingskill_num; }
		set { use_solo_slingskill_num = value; }
	}
    public int AbnormalStateNum
    {
        get { return abnormal_state_num; }
        set { abnormal_state_num = value; }
    }
    public int MissingComboNum
    {
        get { return missing_combo_num; }
        set { missing_combo_num = value; }
    }
    public int TurnNumber
    {
        get { return turn_number; }
        set { turn_number = value; }
    }
}

[Serializable]
public class SpeedCountStatus
{
	public int	  char_id;
	public int    speed;
	public int    priority;
	public bool	  immobile;
}

[Serializable]
public class PlayerInfo {
	public int SkillPoint;
	public string HeadPath;
	public int	 HeadVersion;
	public string BodyPath;
	public int	 BodyVersion;
	public string MoveEffectPath;
	public WeaponParameter WeaponParam;
	public HeadParameter HeadParam;
	public BodyParameter BodyParam;
	public AccessoryParameter AccessoryParam;
	public float[] BladeComboDamageUpRate;
	public float[] LanceComboDamageUpRate;
	public float[] HammerComboDamageUpRate;
	public float[] GloveComboDamageUpRate;
	public float[] RodComboDamageUpRate;
	public float[] BladeSkillPoints;
	public float[] LanceSkillPoints;
	public float[] HammerSkillPoints;
	public float[] GloveSkillPoints;
	public float[] RodSkillPoints;
	public float CriticalDamageRate;
	public int EyeType;
	public bool IsMan;
	public ElementParameter ElementParam;
	public bool IsRescuer;
	public int atb;
	public int max_hp;
	public int defence;

	/// <summary>
	/// Copies every PlayerInfo field onto param, creating a new PlayerParameter when param is null,
	/// and returns that object. Arrays are assigned by reference, so both objects share the same
	/// float arrays afterwards. atb, max_hp and defence go to the Atb, MaxHP and Defense
	/// properties.
	/// </summary>
	public PlayerParameter OverWritePlayerParameter (PlayerParameter param)
	{
		if (param == null){
			param = new PlayerParameter();
		}
		param.SkillPoint = this.SkillPoint;
		param.HeadPath = this.HeadPath;
		param.HeadVersion = this.HeadVersion;
		param.BodyPath = this.BodyPath;
		param.BodyVersion = this.BodyVersion;
		param.MoveEffectPath = this.MoveEffectPath;
		param.WeaponParam = this.WeaponParam;
		param.HeadParam = this.HeadParam;
		param.BodyParam = this.BodyParam;
		param.AccessoryParam = this.AccessoryParam;
		param.ElementParam = this.ElementParam;
		param.CriticalDamageRate = this.CriticalDamageRate;
		param.EyeType = this.EyeType;
		param.IsMan  = this.IsMan;
		param.Atb = this.atb;
		param.MaxHP = this.max_hp;
		param.Defense = this.defence;
		param.BladeComboDamageUpRate = this.BladeComboDamageUpRate;
		param.LanceComboDamageUpRate = this.LanceComboDamageUpRate;
		param.HammerComboDamageUpRate = this.HammerComboDamageUpRate;
		param.GloveComboDamageUpRate = this.GloveComboDamageUpRate;
		param.RodComboDamageUpRate = this.RodComboDamageUpRate;
		param.BladeSkillPoints = this.BladeSkillPoints;
		param.LanceSkillPoints = this.LanceSkillPoints;
		param.HammerSkillPoints = this.HammerSkillPoints;
		param.GloveSkillPoints = this.GloveSkillPoints;
		param.RodSkillPoints = this.RodSkillPoints;
		param.IsRescuer = this.IsRescuer;
		return param;
	}

	/// <summary>
	/// Reverse of OverWritePlayerParameter: fills this instance from param and does nothing on
	/// null. The three stats are read through GetAtb, GetMaxHP and GetDefense rather than the
	/// properties the other method writes, so a round trip stores whatever those methods return.
	/// </summary>
	public void Create(PlayerParameter param)
	{
		if (param == null)
			return;
		this.SkillPoint = param.SkillPoint;
		this.HeadPath = param.HeadPath;
		this.HeadVersion = param.HeadVersion;
		this.BodyPath = param.BodyPath;
		this.BodyVersion = param.BodyVersion;
		this.MoveEffectPath = param.MoveEffectPath;
		this.WeaponParam = param.WeaponParam;
		this.HeadParam = param.HeadParam;
		this.BodyParam = param.BodyParam;
		this.AccessoryParam = param.AccessoryParam;
		this.ElementParam = param.ElementParam;
		this.CriticalDamageRate = param.CriticalDamageRate;
		this.EyeType = param.EyeType;
		this.IsMan  = param.IsMan;
		this.atb = param.GetAtb();
		this.max_hp = param.GetMaxHP();
		this.defence = param.GetDefense();
		this.BladeComboDamageUpRate = param.BladeComboDamageUpRate;
		this.LanceComboDamageUpRate = param.LanceComboDamageUpRate;
		this.HammerComboDamageUpRate = param.HammerComboDamageUpRate;
		this.GloveComboDamageUpRate = param.GloveComboDamageUpRate;
		this.RodComboDamageUpRate = param.RodComboDamageUpRate;
		this.BladeSkillPoints = param.BladeSkillPoints;
		this.LanceSkillPoints = param.LanceSkillPoints;
		this.HammerSkillPoints = param.HammerSkillPoints;
		this.GloveSkillPoints = param.GloveSkillPoints;
		this.RodSkillPoints = param.RodSkillPoints;
		this.IsRescuer = param.IsRescuer;

	}
}
