/*
 * Defines a giant monster whose charge count, beam count and static ID are saved and restored
 * through RestoreField attributes. PlayCharge adds a charge and spawns the effects that follow the
 * model. PlayDischarge removes one charge and clears the effects once the count reaches zero.
 * ReleaseCharge sets the count to zero, sends a discharge operation to every living GiantBit and
 * clears the effects. While charged, GetStats raises defense; the magic state scales its damage by
 * the count, and both the magic and beam states call ReleaseCharge after they fire. Init builds
 * the sword areas from parameters, and AddAI attaches the IronGiantAI component that chooses an
 * action each turn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// 鉄巨人
[RestorableClass]
public class IronGiant : Monster, ICharacterDeathHandler, IRestorationHandler
{
	#region 固定値
	/// <summary>
	/// 魔法モンスターの攻撃パラメータを定義しているパラメータ番号定義
	/// </summary>
	public static class ATTACK_NUMBERS
	{						
		/// <summary>
		/// Indices into the monster's parameter table. Distance and size entries are stored in
		/// tenths: callers divide by 10, so SWORD_DISTANCE 80 becomes a radius of 8 units.
		/// </summary>
		public const int SWORD_ATTACK			= 0;	// 物理攻撃力
		public const int MAGIC_FIRE				= 1;	// 炎魔法
		public const int MAGIC_DARK				= 2;	// 闇魔法
		public const int ELEMENT_RATE			= 3;	// エレメント付加率
		public const int SWORD_DISTANCE			= 4;	// 物理攻撃の距離
		public const int SWORD_RANGE			= 5;	// 物理攻撃の角度
		public const int FIRE_ST_DOWN_RATE		= 6;	// 熱(炎状態異常付加率)
		public const int FIRE_ST_DOWN_TYPE		= 7;	// 熱(炎状態異常付加タイプ)
		public const int FIRE_ST_DOWN_TURN		= 8;	// 熱(炎状態異常継続ターン)	
		public const int FIRE_ST_DOWN_RANGE		= 9;	// 熱(炎状態異常範囲)
		public const int DARK_ST_DOWN_RATE		= 10;	// 闇(闇状態異常付加率)
		public const int DARK_ST_DOWN_TYPE		= 11;	// 闇(闇状態異常付加タイプ)
		public const int DARK_ST_DOWN_TURN		= 12;	// 闇(闇状態異常継続ターン)
		public const int DARK_ST_DOWN_RANGE		= 13;	// 闇(闇状態異常範囲)
		public const int BEAM_RANGE				= 14;	// 球の大きさ
		public const int CHARGE_DEFENCE_POWER	= 15;	// 蓄積ダメージ変化[プレイヤー：防御力]
		public const int CHARGE_SWORD_POWER		= 16;	// 蓄積ダメージ変化[敵：物理攻撃力]
		public const int CHARGE_MAGIC_FIRE_POWER= 17;	// 蓄積ダメージ変化[敵：炎魔法攻撃力]
		public const int CHARGE_MAGIC_DARK_POWER= 18;	// 蓄積ダメージ変化[敵：闇魔法攻撃力]
		public const int BEAM_DAMAGE_RATE		= 19;	// ビーム攻撃力
		public const int BRAVE_SKILL_RATE		= 20;	// 加護付加確率
		public const int SKILL_RESIST			= 21;	// リンクスキル回避補正
	};
    // 識別番号
    [RestoreField("ig_sid")]
	private int m_sid = -1;
	public int StaticID
	{
		get{ return m_sid; }
		set{ m_sid = value; }
    }
	// チャージ数
	[RestoreField("ig_charge")]
	public int m_chargeCount = 0;
	public int ChargeCount
	{
		get { return m_chargeCount; }
		set { m_chargeCount = value; }
	}
	// ビーム数
	[RestoreField("ig_beam")]
	private int m_beamCount = 0;
	/// <summary>
	/// Incremented by IronGiantBeamState when a beam starts. The AI compares it with 1 and 2 to
	/// allow one beam at each HP threshold.
	/// </summary>
	public int BeamCount
	{
		get { return m_beamCount; }
		set { m_beamCount = value; }
    }
	#endregion

	/// <summary>
	/// A full-circle area with the sword radius, built in Init.
	/// </summary>
	private FanArea m_nearAttackArea;
	/// <summary>
	/// A fan in front of the monster whose angle comes from SWORD_RANGE and radius from
	/// SWORD_DISTANCE. GetTargetsSwordArea queries it.
	/// </summary>
	private FanArea m_swordAtkArea;

	// コアパーツポジションを取得
	public Transform GetMagicRoot() { return GetBone("l_hand"); }
	public Transform GetBeamRoot() { return GetBone("beam"); }
	public Transform GetChargeRoot() { return GetBone("beam"); }

	// チャージ状態か
	public bool IsChargeMode() { return ChargeCount > 0; }

	// 剣攻撃が可能な有効対象オブジェクトリスト
	public CharacterBase[] GetTargetsSwordArea()
	{
		// Keeps only active characters whose PlayerType differs from this monster's, so same-side
		// and inactive objects in the fan are dropped.
		return AIUtil.StageObjectsIntersectsWith(m_swordAtkArea).OfType<CharacterBase>().Where(c => c.gameObject.activeInHierarchy).Where(c => c.PlayerType != this.PlayerType).ToArray();
	}

	/// <summary>
	/// Recomputed on every call from the base stats, so the charge bonus disappears as soon as the
	/// count reaches zero.
	/// </summary>
	public override BattleCharacterStats GetStats()
	{
		BattleCharacterStats stats = base.GetStats();

		if(IsChargeMode())
		{
			// For example, CHARGE_DEFENCE_POWER 50 multiplies defense by 1 + 50/100 = 1.5. The
			// bonus does not grow with more charges.
			stats.Defense = stats.Defense * (1 + GetParameter(ATTACK_NUMBERS.CHARGE_DEFENCE_POWER, 50) / 100f);
		}

		// Applied whether or not the monster is charged. For example, SKILL_RESIST 50 gives (100 −
		// 50)/100 = 0.5; a value of 100 gives 0.
		stats.SkillDmgMultiplier = (100 - GetParameter(ATTACK_NUMBERS.SKILL_RESIST, 50)) / 100f;

		return stats;
	}
    /// <summary>
    /// Explicit casts of the base components. Each throws if the character was built with a
    /// component of another type.
    /// </summary>
    public Logic_IronGiant_Animation Animation
    {
        get { return (Logic_IronGiant_Animation)base.Animation; }
    }
    public Logic_IronGiant_Sound Sound
    {
        get { return (Logic_IronGiant_Sound)base.Sound; }
    }
    public IronGiantSEParameter SEParam
    {
        get { return (IronGiantSEParameter)monster_separameter; }
    }
    public EffectPlayer EffectPlayer
    {
        // Looked up through the component cache on each access instead of being stored in a field.
        get { return ComponentCache.GetComponent<EffectPlayer>();}
    }
    /// <summary>
    /// Maps short aliases to hierarchy paths under the model root, exposed through
    /// BoneNamesForAliases. Every alias passed to GetBone in this class is a key here.
    /// </summary>
    private static Dictionary<string, string> BONE_NAMES_FOR_ALIASES = new Dictionary<string, string>
    {
        { "root", "JT"},
        { "beam", "JT/world_JT_GP/spine_world_JT"},
        { "charge", "JT/world_JT_GP/head_world_JT/head_top_world_JT"},
        { "l_hand", "JT/world_JT_GP/L_arm_world_JT/L_wrist_world_JT/L_handtop_world_JT"},
        { "body", "JT/world_JT_GP/body_world_JT" },
        { "l_shoulder", "JT/world_JT_GP/L_shoulder_parts_world_JT" },
        { "l_arm", "JT/world_JT_GP/L_arm_world_JT/L_wrist_world_JT" },
        { "r_shoulder", "JT/world_JT_GP/R_shoulder_parts_world_JT" },
        { "r_arm", "JT/world_JT_GP/R_arm_world_JT/R_wrist_world_JT" },
    };
    protected override Dictionary<string, string> BoneNamesForAliases { get { return BONE_NAMES_FOR_ALIASES; } }

    /// <summary>
    /// Pairs aliases with collider prefab names, exposed through PrefabPathsForBoneNames. Only the
    /// body, shoulder and arm aliases are listed.
    /// </summary>
    private static List<KeyValuePair<string,string>> PREFAB_PATHS_FOR_BONE_NAMES = new List<KeyValuePair<string,string>>
    {
        new KeyValuePair<string, string>( "body", "IronGiantBodyCollider"),
        new KeyValuePair<string, string>( "l_shoulder", "IronGiantLshoulderCollider"),
        new KeyValuePair<string, string>("l_arm", "IronGiantLarmCollider"),
        new KeyValuePair<string, string>( "r_shoulder", "IronGiantRshoulderCollider"),
        new KeyValuePair<string, string>( "r_arm", "IronGiantRarmCollider"),
    };
    protected override IEnumerable<KeyValuePair<string, string>> PrefabPathsForBoneNames { get { return PREFAB_PATHS_FOR_BONE_NAMES; } }


    public override float CameraDistance
    {
      get { return 15f; }
    }

    /// <summary>
    /// A fixed 5-unit box that does not depend on any parameter.
    /// </summary>
    public override Vector3 GetMaxBounds()
    {
        var maxBound = new Vector3(5f, 5f, 5f);
        return maxBound;
    }

    public override int LinkSkillResist
    {
        get { return GetParameter(ATTACK_NUMBERS.BRAVE_SKILL_RATE, 0); }
    }

    /// <summary>
    /// The charge count comes back with the save, but the effect fields are not restored fields.
    /// PlayCharge(false) therefore rebuilds the effects without adding a charge or playing the
    /// sound.
    /// </summary>
    public void OnRestored()
    {
        // チャージ状態であれば再発動
        if(IsChargeMode())
        {
            PlayCharge(false);
        }
    }

    /// <summary>
    /// On death, ReleaseCharge clears the count, sends a discharge to living GiantBit characters
    /// and removes the effects.
    /// </summary>
    public void OnCharacterDie(CharacterBase owner)
    {
        ReleaseCharge();
    }

    /// <summary>
    /// Every CHARA_TYPE value gets the same model name.
    /// </summary>
    public override string GetModelPath(CHARA_TYPE char_type)
    {
        switch (char_type)
        {
            case CHARA_TYPE.IRON_GIANT: return "monster_IronGiant";
        }
        return "monster_IronGiant";
    }

    public override string AnimatorControllerPath
    {
        get { return null; }
    }

    public Logic_IronGiant_Effect Effect
    {
        get { return (Logic_IronGiant_Effect)base.Effect; }
    }

    /// <summary>
    /// Builds both attack areas after base initialization. They share the radius from
    /// SWORD_DISTANCE, so 80 gives 8 units for each.
    /// </summary>
    protected override void Init(CharacterParameter param)
	{
		base.Init(param);

		m_nearAttackArea = AIUtil.CreateFanArea(this, false);
		// A 360-degree angle makes the near area a full circle around the monster.
		m_nearAttackArea.CentralAngle = 360;
		m_nearAttackArea.Radius = GetParameter(ATTACK_NUMBERS.SWORD_DISTANCE, 80) / 10f;
		m_nearAttackArea.Color = new Color(1, 0, 0, 0.5f);
		m_nearAttackArea.Show(false);

		m_swordAtkArea = AIUtil.CreateFanArea(this, false);
		m_swordAtkArea.CentralAngle = GetParameter(ATTACK_NUMBERS.SWORD_RANGE, 120);
		m_swordAtkArea.Radius = GetParameter(ATTACK_NUMBERS.SWORD_DISTANCE, 80) / 10f;
		m_swordAtkArea.Color = new Color(1, 0, 0, 0.5f);
		m_swordAtkArea.Hide();

		// -1 means the ID has not been assigned yet. A value restored from a save is kept, and
		// only a fresh monster takes its Id.
		if(StaticID == -1)
		{
			StaticID = Id;
		}

	}

    public override IEnumerable<LoadCommand> GetResourceLoadingCommands(MonsterParameter parameter)
    {
        return base.GetResourceLoadingCommands(parameter);
    }
    /// <summary>
    /// Charge effect handles. Null means no effect is active, which lets PlayCharge create each one
    /// once and lets the discharge paths deactivate each one once.
    /// </summary>
    EffectBase m_chargeEffect01;
    EffectBase m_chargeEffect02;
    EffectBase m_chargeEffect03;

	/// <summary>
	/// チャージ発動
	/// </summary>
	public void PlayCharge(bool isCount = true)
	{
        // Effects are created only when missing, so repeated charges raise the count without
        // spawning duplicates. Effect 01 follows the bone returned by GetChargeRoot, and effect 03
        // follows the monster's own transform.
        if(m_chargeEffect01 == null)
        {
            m_chargeEffect01 = Effect.ActivateEffect(Effect.Parameter.IronGiant_Charge_01, Vector3.zero, false);
            m_chargeEffect01.GetComponent<Chaser>().ChangeTarget(GetChargeRoot());
        }
        if(m_chargeEffect03 == null)
        {
            m_chargeEffect03 = Effect.ActivateEffect(Effect.Parameter.IronGiant_Charge_03, Vector3.zero, false);
            m_chargeEffect03.GetComponent<Chaser>().ChangeTarget(CacheTrans);
        }

        // With isCount false (the restore path), only the visuals are rebuilt; the count and the
        // sound are left alone.
        if (isCount)
        {
            Sound.PlayCharged();
            ChargeCount += 1;
        }
	}
	public void PlayDischarge()
	{
		// Clamped at zero, so extra discharges cannot make the count negative. For example, 2 → 1
		// keeps the effects, while 1 → 0 removes them.
		ChargeCount = Math.Max(0, ChargeCount - 1);

		if(!IsChargeMode())
		{
            if(m_chargeEffect01 != null)
            {
                Effect.DeactivateEffect(m_chargeEffect01);
                m_chargeEffect01 = null;
            }
            if(m_chargeEffect02 != null)
            {
                Effect.DeactivateEffect(m_chargeEffect02);
                m_chargeEffect02 = null;
            }
            if(m_chargeEffect03 != null)
            {
                Effect.DeactivateEffect(m_chargeEffect03);
                m_chargeEffect03 = null;
            }
        }
	}

	/// <summary>
	/// チャージ解除
	/// </summary>
	public void ReleaseCharge()
	{
		// Unlike PlayDischarge, this sets the count straight to zero, so the effects below are
		// removed without a count check.
		ChargeCount = 0;


        // Every living GiantBit on the stage receives a discharge operation naming this monster as
        // DischargeTarget.
        var bits = StageObjectManager.I.Characters.Where(c => c is GiantBit)
            .Alive().Cast<GiantBit>();
        foreach (var bit in bits)
        {
            bit.Operator.ExecuteOperations(
                new GiantBitDischargeOperation
                {
                    DischargeTarget = this
                });
        }

        if (m_chargeEffect01 != null)
        {
            Effect.DeactivateEffect(m_chargeEffect01);
            m_chargeEffect01 = null;
        }
        if (m_chargeEffect02 != null)
        {
            Effect.DeactivateEffect(m_chargeEffect02);
            m_chargeEffect02 = null;
        }
        if (m_chargeEffect03 != null)
        {
            Effect.DeactivateEffect(m_chargeEffect03);
            m_chargeEffect03 = null;
        }
    }

	/// <summary>
	/// Returns an IronGiantAI component that is already attached, so repeated calls do not add a
	/// second one.
	/// </summary>
	public override ICharacterAI AddAI()
	{
		var ai = GetComponent<IronGiantAI>();
		if(ai != null)
		{
			return ai;
		}

		return gameObject.AddComponent<IronGiantAI>();
	}

    protected override int ElementRateIndex
    {
        get { return ATTACK_NUMBERS.ELEMENT_RATE; }
    }
}
