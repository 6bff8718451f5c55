/*
 * Defines the Minotaur monster: it picks its model by character type, attaches hit colliders to
 * body bones, and layers guard and rage modifiers onto its battle stats. Guard, turn count and
 * rage are restorable fields, and OnRestored replays the guard animation and reapplies rage from
 * them. Tuning values come from the parameter's AttackPowers list at the ATTACK_NUMBERS indices,
 * and the rage rates are stored as percentages divided by 100. The AI and state classes read
 * Guard, GuardLevel, MyTurnCount and IsRage to pick actions. Rage relies on Init having run first,
 * because it scales the ATB captured there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

[RestorableClass]
public class Minotaur : Monster, IRestorationHandler
{
	/// <summary>
	/// Indices into the parameter's tuning list, read through ElementAtOrDefault or GetParameter.
	/// ATTACK and CHARGE are used as raw attack values, while the RAGE_, SCALE_RATE and
	/// SKILL_RESIST entries are divided by 100 where they are read.
	/// </summary>
	public static class ATTACK_NUMBERS
	{
		public const int ATTACK = 0;

		public const int CHARGE = 1;

		public const int ELEMENT_RATE = 2;

		public const int RAGE_ATTACK = 3;

		public const int RAGE_DEFENSE = 4;

		public const int RAGE_ATB = 5;

		public const int RAGE_HP = 6;

		public const int SCALE_RATE = 7;

		public const int SKILL_RESIST = 8;

		public const int BRAVE_SKILL_RATE = 9;
	}

	/// <summary>
	/// GUARD_CANCEL makes the AI drop guard on its next guarded turn, whatever the turn count.
	/// </summary>
	public enum GUARD_LEVEL
	{
		NORMAL = 0,
		GUARD_CANCEL = 1
	}

	/// <summary>
	/// Bone paths under the model root; Init looks up the same paths to find the transforms that
	/// colliders are parented to.
	/// </summary>
	private const string AXE_NAME = "Root/Waist/Spine01/Spine02/RightShoulder/RightUpperArm/RightForeArm/RightHand/RightHand_end/Wep_null_R";

	private const string SHIELD_NAME = "Root/Waist/Spine01/Spine02/LeftShoulder/LeftUpperArm/LeftForeArm/LeftHand/LeftHand_end/Wep_null_L";

	private const string RIGHT_NAME = "Root/Waist/Spine01/Spine02/RightShoulder/RightUpperArm";

	private const string LEFT_NAME = "Root/Waist/Spine01/Spine02/LeftShoulder/LeftUpperArm";

	private const string HEAD_NAME = "Root/Waist/Spine01/Spine02/Neck/Head";

	/// <summary>
	/// Restored under these keys; OnRestored rebuilds the guard animation and rage state from guard
	/// and isRage.
	/// </summary>
	[RestoreField("minotaur_guard")]
	protected bool guard;

	[RestoreField("minotaur_turn")]
	protected int myTurnCount;

	[RestoreField("minotaur_rage")]
	protected bool isRage;

	private KnockBackParameter _knockbackparameter;

	/// <summary>
	/// Backing delegate for DestructionLevelChanged, invoked by OnGuardLevelChanged when
	/// SetGuardLevel changes the level.
	/// </summary>
	private EventHandler destructionLevelChanged;

	/// <summary>
	/// Model resource name per character type. GetModelPath falls back to the MINOTAUR entry for
	/// any type missing here, such as MINOTAUR_GUARDS.
	/// </summary>
	private Dictionary<CHARA_TYPE, string> model_paths = new Dictionary<CHARA_TYPE, string>
	{
		{ CHARA_TYPE.MINOTAUR, "monster_Minotaur" },
		{ CHARA_TYPE.DARK_MINOTAUR, "monster_DarkMinotaur" },
		{ CHARA_TYPE.WEAK_MINOTAUR, "monster_WeakMinotaur" },
		{ CHARA_TYPE.DARK_WEAK_MINOTAUR, "monster_DarkWeakMinotaur" },
		{ CHARA_TYPE.MINOTAUR_FIRE, "monster_minotaur_fire" },
		{ CHARA_TYPE.MINOTAUR_ICE, "monster_minotaur_ice" },
		{ CHARA_TYPE.MINOTAUR_AERO, "monster_minotaur_aero" },
		{ CHARA_TYPE.MINOTAUR_ELEC, "monster_minotaur_elec" },
		{ CHARA_TYPE.MINOTAUR_CHAOS, "monster_minotaur_chaos" },
		{ CHARA_TYPE.MINOTAUR_HOLY, "monster_minotaur_holy" },
		{ CHARA_TYPE.MINI_MINOTAUR, "monster_mini_minotaur" },
		{ CHARA_TYPE.MINI_MINOTAUR_FIRE, "monster_mini_minotaur_fire" },
		{ CHARA_TYPE.MINI_MINOTAUR_ICE, "monster_mini_minotaur_ice" },
		{ CHARA_TYPE.MINI_MINOTAUR_AERO, "monster_mini_minotaur_aero" },
		{ CHARA_TYPE.MINI_MINOTAUR_ELEC, "monster_mini_minotaur_elec" },
		{ CHARA_TYPE.MINI_MINOTAUR_CHAOS, "monster_mini_minotaur_chaos" },
		{ CHARA_TYPE.MINI_MINOTAUR_HOLY, "monster_mini_minotaur_holy" },
		{ CHARA_TYPE.MINOTAUR_CHINESE, "monster_Minotaur_chinese" }
	};

	/// <summary>
	/// The accessors are synchronized on the instance, so adding and removing handlers from several
	/// threads does not lose a combined delegate.
	/// </summary>
	public event EventHandler DestructionLevelChanged
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			this.destructionLevelChanged += value;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			this.destructionLevelChanged -= value;
		}
	}

	public Transform Axe
	{
		get;
		private set;
	}

	public Transform Shield
	{
		get;
		private set;
	}

	public Transform Right
	{
		get;
		private set;
	}

	public Transform Left
	{
		get;
		private set;
	}

	public Transform Head
	{
		get;
		private set;
	}

	public Logic_Minotaur_Animation Animation
	{
		get
		{
			return (Logic_Minotaur_Animation)base.Animation;
		}
	}

	public MinotaurSEParameter SEParam
	{
		get
		{
			return (MinotaurSEParameter)this.monster_separameter;
		}
	}

	public Logic_Minotaur_Sound Sound
	{
		get
		{
			return (Logic_Minotaur_Sound)base.Sound;
		}
	}

	public EffectPlayer EffectPlayer
	{
		get
		{
			return base.ComponentCache.GetComponent<EffectPlayer>(true);
		}
	}

	/// <summary>
	/// Places the camera 3 units further back than the base monster distance.
	/// </summary>
	public override float CameraDistance
	{
		get
		{
			return base.CameraDistance + 3f;
		}
	}

	public bool Guard
	{
		get
		{
			return this.guard;
		}
		set
		{
			this.guard = value;
		}
	}

	/// <summary>
	/// When this is set while guarding, the next damage state plays a guard block with no damage
	/// animation and clears the flag.
	/// </summary>
	public bool isNoDamage
	{
		get;
		set;
	}

	/// <summary>
	/// True once the HP fraction is at or below the RAGE_HP rate. For example, 300 of 1000 HP with
	/// RAGE_HP 30 gives 0.3 &lt;= 0.3. A missing RAGE_HP entry reads as 0, so the check then holds
	/// only at 0 HP or below.
	/// </summary>
	public bool isRageHP()
	{
		return (float)(this.GetStats().HP / (float)this.Status.MaxHP) <= this.RageHP();
	}

	public int MyTurnCount
	{
		get
		{
			return this.myTurnCount;
		}
		set
		{
			this.myTurnCount = value;
		}
	}

	public bool IsRage
	{
		get
		{
			return this.isRage;
		}
		private set
		{
			this.isRage = value;
		}
	}

	/// <summary>
	/// ATB captured in Init before any rage scaling. Rage computes from this value rather than the
	/// current Atb, so calling Rage again does not compound the scaling.
	/// </summary>
	public int NormalATB
	{
		get;
		set;
	}

	/// <summary>
	/// With NormalATB 100 and RAGE_ATB 150, Atb becomes 150; the speed counter's delta speed is
	/// then reinitialized.
	/// </summary>
	public void Rage()
	{
		this.isRage = true;
		this.Parameter.Atb = (int)(this.NormalATB * this.RageATBRate());
		this.SpeedCounter.InitDeltaSpeed();
	}

	/// <summary>
	/// Guard sets both the animation flag and the Guard animator state directly. Rage reapplies the
	/// ATB scaling, swaps the idle effect for the rage idle effect, and retargets that effect's
	/// Chaser to this transform.
	/// </summary>
	public void OnRestored()
	{
		if (this.guard)
		{
			this.Animation.PlayGuard();
			base.CacheAnimator.Play(AnimatorHashes.GetHash("Guard"));
		}
		if (this.isRage)
		{
			this.Rage();
			this.Effect.IdleEffect.End();
			this.Effect.RageIdleEffect.Begin();
			this.Effect.RageIdleEffect.EffectInstance.GetComponent<Chaser>().ChangeTarget(base.CacheTrans);
		}
	}

	public KnockBackParameter KnockBackParameter
	{
		get
		{
			return this._knockbackparameter;
		}
		set
		{
			this._knockbackparameter = value;
		}
	}

	/// <summary>
	/// For example, MINOTAUR_ICE returns its own name, while a type with no entry returns the
	/// MINOTAUR model name.
	/// </summary>
	public override string GetModelPath(CHARA_TYPE char_type)
	{
		string modelPath = string.Empty;
		if (this.model_paths.TryGetValue(char_type, out modelPath))
		{
			return modelPath;
		}
		return this.model_paths[CHARA_TYPE.MINOTAUR];
	}

	/// <summary>
	/// Changed only through SetGuardLevel, which raises DestructionLevelChanged on a real change.
	/// </summary>
	public Minotaur.GUARD_LEVEL GuardLevel
	{
		get;
		private set;
	}

	public override string AnimatorControllerPath
	{
		get
		{
			return null;
		}
	}

	protected void OnGuardLevelChanged(EventArgs e)
	{
		if (this.destructionLevelChanged != null)
		{
			this.destructionLevelChanged(this, e);
		}
	}

	public Logic_Minotaur_Effect Effect
	{
		get
		{
			return (Logic_Minotaur_Effect)base.Effect;
		}
	}

	/// <summary>
	/// Only MINOTAUR_GUARDS reads BRAVE_SKILL_RATE, which defaults to 0; every other type keeps the
	/// base resistance.
	/// </summary>
	public override int LinkSkillResist
	{
		get
		{
			if (this.CharacterType == CHARA_TYPE.MINOTAUR_GUARDS)
			{
				return this.GetParameter(ATTACK_NUMBERS.BRAVE_SKILL_RATE, 0);
			}
			return base.LinkSkillResist;
		}
	}

	/// <summary>
	/// Guarding sets OnlyCritical. Rage multiplies defense and the attack multiplier by their
	/// rates; for example, RAGE_DEFENSE 150 gives 1.5 times defense.
	/// </summary>
	public override BattleCharacterStats GetStats()
	{
		BattleCharacterStats stats = base.GetStats();
		stats.OnlyCritical = this.Guard;
		if (this.isRage)
		{
			stats.Defense *= this.RageDefenseRate();
			stats.AttackMultiplier *= this.RageAttackRate();
		}
		if (this.CharacterType == CHARA_TYPE.MINOTAUR_GUARDS)
		{
			// SKILL_RESIST is a resist percentage, defaulting to 99. For example, 30 gives a
			// multiplier of 0.7.
			stats.SkillDmgMultiplier = (100 - this.GetParameter(ATTACK_NUMBERS.SKILL_RESIST, 99)) / 100f;
		}
		return stats;
	}

	/// <summary>
	/// Finds the bone transforms first, because the optional sub-model colliders that follow are
	/// parented to them. Any collider missing from the resource is skipped.
	/// </summary>
	protected override void Init(CharacterParameter param)
	{
		base.Init(param);
		this.Right = this.Model.Find("Root/Waist/Spine01/Spine02/RightShoulder/RightUpperArm");
		this.Left = this.Model.Find("Root/Waist/Spine01/Spine02/LeftShoulder/LeftUpperArm");
		this.Head = this.Model.Find("Root/Waist/Spine01/Spine02/Neck/Head");
		this.Axe = this.Model.Find("Root/Waist/Spine01/Spine02/RightShoulder/RightUpperArm/RightForeArm/RightHand/RightHand_end/Wep_null_R");
		this.Shield = this.Model.Find("Root/Waist/Spine01/Spine02/LeftShoulder/LeftUpperArm/LeftForeArm/LeftHand/LeftHand_end/Wep_null_L");
		GameObject rightHandCollider = base.resource.GetSubModel("RightHandCollider");
		if (rightHandCollider != null)
		{
			rightHandCollider.transform.parent = this.Right;
			rightHandCollider.transform.ClearLocal();
		}
		GameObject leftHandCollider = base.resource.GetSubModel("LeftHandCollider");
		if (leftHandCollider != null)
		{
			leftHandCollider.transform.parent = this.Left;
			leftHandCollider.transform.ClearLocal();
		}
		GameObject headCollider = base.resource.GetSubModel("HeadCollider");
		if (headCollider != null)
		{
			headCollider.transform.parent = this.Head;
			headCollider.transform.ClearLocal();
		}
		GameObject axeCollider = base.resource.GetSubModel("AxeCollider");
		if (axeCollider != null)
		{
			axeCollider.transform.parent = this.Axe;
			axeCollider.transform.ClearLocal();
		}
		GameObject shieldCollider = base.resource.GetSubModel("ShieldCollider");
		if (shieldCollider != null)
		{
			shieldCollider.transform.parent = this.Shield;
			shieldCollider.transform.ClearLocal();
		}
		// The sling skill collider is parented to the root object rather than to a bone.
		GameObject slingSkillCollider = base.resource.GetSubModel("SlingSkillCollider");
		if (slingSkillCollider != null)
		{
			slingSkillCollider.transform.parent = base.gameObject.transform;
			slingSkillCollider.transform.ClearLocal();
		}
		this.isNoDamage = false;
		// Read after base Init, so Rage can later scale from this unraged value.
		this.NormalATB = this.Parameter.GetAtb();
		// Each shared material's shader is looked up again by name and reassigned when found; a
		// name Shader.Find cannot resolve leaves the material as it is. Because shared materials
		// are edited, the change also reaches other renderers that use them.
		Renderer[] componentsInChildren = base.GetComponentsInChildren<Renderer>();
		foreach (Renderer renderer in componentsInChildren)
		{
			Material[] sharedMaterials = renderer.sharedMaterials;
			for (int j = 0; j < sharedMaterials.Length; j++)
			{
				Material material = sharedMaterials[j];
				Shader shader = Shader.Find(material.shader.name);
				if (shader)
				{
					material.shader = shader;
				}
			}
		}
		// Knockback starts along the current forward direction, with the fixed speed and duration
		// from SetKnockBackParameter.
		this._knockbackparameter = new KnockBackParameter();
		this.SetKnockBackParameter(this.CacheTrans.forward);
	}

	/// <summary>
	/// Reuses an existing MinotaurAI component, so repeated calls do not stack AIs.
	/// </summary>
	public override ICharacterAI AddAI()
	{
		MinotaurAI component = base.GetComponent<MinotaurAI>();
		if (component != null)
		{
			return component;
		}
		return base.gameObject.AddComponent<MinotaurAI>();
	}

	/// <summary>
	/// Equal levels return early, so subscribers are notified only on real changes.
	/// </summary>
	public void SetGuardLevel(Minotaur.GUARD_LEVEL level)
	{
		if (this.GuardLevel == level)
		{
			return;
		}
		this.GuardLevel = level;
		this.OnGuardLevelChanged(EventArgs.Empty);
	}

	public void SetKnockBackParameter(Vector3 direction)
	{
		this._knockbackparameter.InitialSpeed = 1f;
		this._knockbackparameter.Duration = 0.2f;
		this._knockbackparameter.Direction = direction;
	}

	/// <summary>
	/// Knocks the Minotaur back opposite the direction toward the target, overwriting the shared
	/// knockback parameter.
	/// </summary>
	public void PlayLookAtTarget(CharacterBase target)
	{
		Vector3 v = StageObjectUtils.DirectionForTarget(this, target);
		this.SetKnockBackParameter(-v);
		StageObjectUtils.StartKnockBack(this, this.KnockBackParameter);
	}

	/// <summary>
	/// Weights for the AI's attack-or-guard lottery. With three or more players left after the
	/// Friends and Alive filters, the weights are 60 attack and 40 guard; otherwise they are 70 and
	/// 30.
	/// </summary>
	public double[] AttackPercent()
	{
		Player[] alivePlayers = StageObjectUtils.Alive<Player>(StageObjectUtils.Friends<Player>(StageObjectManager.I.Players)).Select((Player player) => player).ToArray<Player>();
		int playerCount = alivePlayers.Length;
		if (playerCount >= 3)
		{
			return new double[]
			{
				60.0,
				40.0
			};
		}
		return new double[]
		{
			70.0,
			30.0
		};
	}

	/// <summary>
	/// The rage rates read percentages by index, so 120 gives 1.2 and a missing entry gives 0.
	/// </summary>
	public float RageAttackRate()
	{
		return this.Parameter.AttackPowers.ElementAtOrDefault(ATTACK_NUMBERS.RAGE_ATTACK) / 100f;
	}

	public float RageDefenseRate()
	{
		return this.Parameter.AttackPowers.ElementAtOrDefault(ATTACK_NUMBERS.RAGE_DEFENSE) / 100f;
	}

	public float RageATBRate()
	{
		return this.Parameter.AttackPowers.ElementAtOrDefault(ATTACK_NUMBERS.RAGE_ATB) / 100f;
	}

	public float RageHP()
	{
		return this.Parameter.AttackPowers.ElementAtOrDefault(ATTACK_NUMBERS.RAGE_HP) / 100f;
	}

	protected override int ElementRateIndex
	{
		get
		{
			return ATTACK_NUMBERS.ELEMENT_RATE;
		}
	}

	/// <summary>
	/// SCALE_RATE defaults to 50, giving 0.5.
	/// </summary>
	public float ScaleRate()
	{
		return this.GetParameter(ATTACK_NUMBERS.SCALE_RATE, 50) / 100f;
	}
}
