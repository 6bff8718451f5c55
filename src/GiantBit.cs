/*
 * A monster that links itself to one IronGiant by storing that giant's StaticID in m_masterSID. A
 * value of -1 means it is not linked, and IsCharge reports whether a link exists. Only the ID is
 * saved, so OnRestored replays the charge animation and the charge effect after a restore. When
 * the bit dies while linked, it finds the matching living IronGiant, runs
 * IronGiantDischargeOperation on it, and runs GiantBitDischargeOperation on itself. That second
 * operation calls DischargeEffect, which clears the effect and resets the ID. The class also
 * provides typed views of the base animation, sound and effect controllers, bone aliases, and
 * stats driven by parameters.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

/// <summary>
/// ¼ 閃体のビット
/// </summary>
[Restorable]
public class GiantBit : Monster, ICharacterDeathHandler, IRestorationHandler
{

    /// <summary>
    /// Holds the StaticID of the linked IronGiant, or -1 when there is none. It is saved under
    /// "bit_master", so the link survives a restore. Any value of 0 or more counts as charging.
    /// </summary>
    [RestoreField("bit_master")]
    public int m_masterSID = -1;
    /// <summary>
    /// Holds the single live charge effect. ChargeEffect creates one only while this is null, and
    /// DischargeEffect deactivates it and nulls it again, so repeated charge calls never stack
    /// effects.
    /// </summary>
    EffectBase m_chargeEffect = null;
	/// <summary>
	/// The "core" alias is the bone that GetCoreTrans resolves. The charge effect follows it, and
	/// trails and shells start from it.
	/// </summary>
	static Dictionary<string, string> BONE_NAMES_FOR_ALIASES = new Dictionary<string, string>
	{
		{ "root", "JT_GP" },
		{ "core" , "JT_GP/bit1_JT_GP/bit1_middle"}
	};
	/// <summary>
	/// Pairs the "root" bone alias with a prefab name and hands it to the base class through
	/// PrefabPathsForBoneNames.
	/// </summary>
	static List<KeyValuePair<string, string>> PREFAB_PATHS_FOR_BONE_NAMES = new List<KeyValuePair<string, string>>
	{
		new KeyValuePair<string, string>("root", "GiantBitBodyCollider")
	};
    public int MasterTargetSID
    {
        set
        {
            m_masterSID = value;
        }
        get
        {
            return m_masterSID;
        }
    }

    /// <summary>
    /// True from the moment a charge operation or state sets the ID until DischargeEffect puts it
    /// back to -1.
    /// </summary>
    public bool IsCharge()
    {
        return MasterTargetSID >= 0;
    }

    public Transform GetCoreTrans()
    {
        return GetBone("core");
    }

    /// <summary>
    /// アニメションクラス
    /// </summary>
    public new Logic_GiantBit_Animation Animation
    {
        get
        {
            return (Logic_GiantBit_Animation)base.Animation;
        }
    }
    public new Logic_GiantBit_Sound Sound
    {
        get
        {
            return (Logic_GiantBit_Sound)base.Sound;
        }
    }
    public GiantBitSEParameter SEParam
    {
        get
        {
            return monster_separameter as GiantBitSEParameter;
        }
    }


	public new EffectPlayer EffectPlayer
	{
		get
		{
			return ComponentCache.GetComponent<EffectPlayer>(true);
		}
	}

	public override float CameraDistance
	{
		get
		{
			return 10;
		}
	}

	protected override Dictionary<string, string> BoneNamesForAliases
	{
		get
		{
			return BONE_NAMES_FOR_ALIASES;
		}
	}

	protected override IEnumerable<KeyValuePair<string, string>> PrefabPathsForBoneNames
	{
		get
		{
			return PREFAB_PATHS_FOR_BONE_NAMES;
		}
	}

	/// <summary>
	/// 閃影攻撃力UP率倍率(進化値
	/// </summary>
	public override int LinkSkillResist
	{
		// Reads parameter slot 7 (BRAVE_SKILL_RATE), which falls back to 100 when unset.
		get { return GetParameter(GiantBit.ATTACK_NUMBERS.BRAVE_SKILL_RATE, 100); }
	}

	public override bool IsObjective
	{
		get
		{
			return false;
		}
	}

	public override bool IsResetStagePosition
	{
		get
		{
			return false;
		}
	}

	public override BattleCharacterStats GetStats()
	{
		BattleCharacterStats stats = base.GetStats();
		// Turns a resist percentage into a multiplier. The default of 99 gives (100-99)/100 =
		// 0.01, a parameter of 0 gives 1.0, and 100 gives 0.
		stats.SkillDmgMultiplier = (100 - GetParameter(GiantBit.ATTACK_NUMBERS.SKILL_RESIST, 99))/100f;
		return stats;
	}

    /// <summary>
    /// After a restore only m_masterSID comes back, so a linked bit must set the charge animator
    /// bool again and create the follow effect again.
    /// </summary>
    public void OnRestored()
    {
        if (IsCharge())
        {
            Animation.PlayCharge();

            ChargeEffect();
        }
    }

    /// <summary>
    /// キャラクター死亡コールバック
    /// </summary>
    public void OnCharacterDie(CharacterBase owner)
    {
        // An unlinked bit has nothing to release when it dies.
        if (IsCharge())
        {
            var aliveIronGiant = StageObjectManager.I.Characters.Where(c => c is IronGiant).Alive().Cast<IronGiant>();
            foreach (var ironGiant in aliveIronGiant)
            {
                // Matches on StaticID, and every living giant that matches is released and
                // discharged.
                if (ironGiant != null && ironGiant.StaticID == MasterTargetSID)
                {
                    if( !ironGiant.IsDead )
                    {
                        //蓄積状態を強制的に解除
                        ironGiant.Operator.ExecuteOperations(new IronGiantDischargeOperation());
                    }

                    //エフェクトだけは残ってるかもしれないので投げとく
                    Operator.ExecuteOperations(new GiantBitDischargeOperation
                    {
                        DischargeTarget = ironGiant
                    });
                }
            }
        }
    }
	/// <summary>
	/// モデルのパスを返す
	/// </summary>
	public override string GetModelPath(CHARA_TYPE char_type)
	{
		// Every CHARA_TYPE, listed or not, resolves to the same model name.
		switch(char_type)
		{
			case CHARA_TYPE.GIANT_BIT:
				return "monster_GiantBit";
		}
		return "monster_GiantBit";
	}


	public override string AnimatorControllerPath { get { return null; } }
	public new Logic_GiantBit_Effect Effect
	{
		get
		{
			return (Logic_GiantBit_Effect)base.Effect;
		}
	}


	protected override void Init(CharacterParameter param)
	{
		base.Init(param);
	}

	/// <summary>
	/// モデル等のローディングコマンドを取得する
	/// </summary>
	/// <param name="parameter">モンスターパラメータ</param>
	public override IEnumerable<LoadCommand> GetResourceLoadingCommands(MonsterParameter parameter)
	{
		return base.GetResourceLoadingCommands(parameter);
	}

    /// <summary>
    /// Spawns the effect at the origin, then retargets its Chaser to the core bone so the effect
    /// tracks the body. The null guard makes calls from OnRestored and from the charge state safe
    /// to repeat.
    /// </summary>
    public void ChargeEffect()
    {
        if (m_chargeEffect == null)
        {
            m_chargeEffect = Effect.ActivateEffect(Effect.Parameter.GiantBit_Charge,Vector3.zero, false);
            m_chargeEffect.GetComponent<Chaser>().ChangeTarget(GetCoreTrans());
        }
    }

    /// <summary>
    /// Stops the charge animation, removes the effect if one exists, and resets the ID. With the ID
    /// reset, IsCharge turns false and the AI chooses actions again on the next turn.
    /// </summary>
    public void DischargeEffect()
    {
        Animation.StopCharge();
        if (m_chargeEffect!=null)
        {
            Effect.DeactivateEffect(m_chargeEffect);    
            m_chargeEffect = null;
        }
        m_masterSID = -1;
    }

	public override ICharacterAI AddAI()
	{
		// Reuses a GiantBitAI already on the object instead of adding a second component.
		var logic = GetComponent<GiantBitAI>();//行動パターンのランダム取得整合性のために一時的に対処
		if (logic != null)
		{
			return logic;
		}
		return gameObject.AddComponent<GiantBitAI>();
	}

	protected override int ElementRateIndex
	{
		// Element rates are read from parameter slot 1.
		get { return GiantBit.ATTACK_NUMBERS.ELEMENT_RATE; }
	}

	/// <summary>
	/// ステータス状態変化の攻撃数値列定義クラス
	/// </summary>
	public static class ATTACK_NUMBERS
	{
		// 攻撃力
		public const int MAGIC_ATTACK = 0;
		//属性優劣率
		public const int ELEMENT_RATE = 1;
		//ステータス変化率
		public const int ATTACK_REDUCE_RATE = 2;
		// ステータス変化タイプ
		public const int ATTACK_REDUCE_TYPE = 3;
		// ステータス変化ターン数
		public const int ATTACK_REDUCE_TURN = 4;
		// 攻撃範囲
		public const int ATTACK_REDUCE_RANGE = 5;
		//閃体攻撃力UP率倍率
		public const int SKILL_RESIST = 6;
		//勇者攻撃力DOWN率
		public const int BRAVE_SKILL_RATE = 7;
	}
}
