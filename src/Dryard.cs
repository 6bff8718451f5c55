/*
 * Runs a boss monster with a flower state and a guard state, keeps a pool of tentacle objects and,
 * for the NORMAL monster type, builds the stat block for the slime flowers it works with. Init
 * must run first: it captures the base ATB, loads and pre-pools tentacles, resolves flower bones,
 * sets up a hidden fan area and reparents collider sub-models. Tuning values come from
 * AttackPowers or GetParameter at the ATTACK_NUMBERS indices, mostly divided by 100 into rates.
 * The turn, guard and flower fields are restorable, and OnRestored reapplies the resist, ATB and
 * animation effects that follow from them. The percent methods read the same flags and the summed
 * player combo to weight the monster's choices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RestorableClass]
public class Dryard : Monster, IRestorationHandler
{
	/// <summary>
	/// Slot indices into the parameter's AttackPowers array and into GetParameter; several of them
	/// are read by the rate, resist and radius methods at the end of the class.
	/// </summary>
	public static class ATTACK_NUMBERS
	{
		public const int ATTACK = 0;

		public const int STRAIGHT_ATTACK = 1;

		public const int RANGE_ATTACK = 2;

		public const int POLLEN = 3;

		public const int WIND_GUARD = 4;

		public const int ELEMENT_RATE = 5;

		public const int FLOWER_RATE = 6;

		public const int FLOWER_ATB_RATE = 7;

		public const int CURE_RATE = 8;

		public const int RECALL_RATE = 9;

		public const int SLIME_RATE = 10;

		public const int SLIME_ATB_RATE = 11;

		public const int SLIME_FLOWER_RATE = 12;

		public const int SLIME_FLOWER_ATB_RATE = 13;

		public const int WIND_ELEMENT_RATE = 14;

		public const int POISON_RATE = 15;

		public const int GUARD_RESIST_RATE = 16;

		public const int FLOWER_RESIST_RATE = 17;

		public const int RANGE_ATTACK_RADIUS = 18;

		public const int GUARD_ATTACK_RADIUS = 19;

		public const int SKILL_RESIST = 20;

		public const int BRAVE_SKILL_RATE = 21;
	}

	private const string MainBodyColliderPath = "DryardMainBodyCollider";

	private const string FLOWER_PATH = "chr_null/Waist/spine/Slime_Flower_hana";

	[RestoreField("dryard_turn")]
	protected int turnCount;

	[RestoreField("dryard_guard")]
	protected bool guard;

	[RestoreField("dryard_flower_turn")]
	protected int flowerTurnCount;

	[RestoreField("dryard_guard_turn")]
	protected int guardTurnCount;

	[RestoreField("dryard_flower")]
	protected bool isflower;

	/// <summary>
	/// Pool cap: CacheTentacle pre-creates this many, and DestroyTentacle stops enqueueing once the
	/// queue holds this many.
	/// </summary>
	private const int tentaclenum = 8;

	/// <summary>
	/// Inactive tentacles waiting for reuse. It is created in CacheTentacle, so it stays null when
	/// the tentacle prefab could not be loaded.
	/// </summary>
	private Queue<GameObject> m_TentacleBuffer;

	private float windGuardElementMultiplier = 1f;

	private static Func<Player, Player> cel;

	/// <summary>
	/// Bone paths under Model for six flower tips; Init resolves each into FLOWER_TRANS at the same
	/// index.
	/// </summary>
	private readonly string[] FLOWER_NAME = new string[]
	{
		"root/Waist/Hip/LeftAStalk01/LeftAStalk02/LeftAStalk03/LeftFlowerA/LeftFlowerAA01/LeftFlowerAA02/LeftFlowerAA_end",
		"root/Waist/Hip/LeftBStalk01/LeftBStalk02/LeftBStalk03/LeftFlowerB/LeftFlowerBA01/LeftFlowerBA02/LeftFlowerBA_end",
		"root/Waist/Hip/LeftCStalk01/LeftCStalk02/LeftCStalk03/LeftFlowerC/LeftFlowerCA01/LeftFlowerCA02/LeftFlowerCA_end",
		"root/Waist/Hip/RightAStalk01/RightAStalk02/RightAStalk03/RightFlowerA/RightFlowerAA01/RightFlowerAA02/RightFlowerAA_end",
		"root/Waist/Hip/RightBStalk01/RightBStalk02/RightBStalk03/RightFlowerB/RightFlowerBA01/RightFlowerBA02/RightFlowerBA_end",
		"root/Waist/Hip/RightCStalk01/RightCStalk02/RightCStalk03/RightFlowerC/RightFlowerCA01/RightFlowerCA02/RightFlowerCA_end"
	};

	public Transform[] FLOWER_TRANS
	{
		get;
		set;
	}

	public Logic_Dryard_Animation Animation
	{
		get
		{
			return (Logic_Dryard_Animation)base.Animation;
		}
	}

	public DryardSEParameter SEParam
	{
		get
		{
			return (DryardSEParameter)this.monster_separameter;
		}
	}

	public Logic_Dryard_Sound Sound
	{
		get
		{
			return (Logic_Dryard_Sound)base.Sound;
		}
	}

	public EffectPlayer EffectPlayer
	{
		get
		{
			return base.ComponentCache.GetComponent<EffectPlayer>(true);
		}
	}

	public MonsterParameter slimeparameter
	{
		get;
		set;
	}

	public int SlimeNormalATB
	{
		get;
		set;
	}

	public FanArea _fanArea
	{
		get;
		set;
	}

	public Sphere _sphere
	{
		get;
		set;
	}

	public override float CameraDistance
	{
		get
		{
			return base.CameraDistance + 3f;
		}
	}

	public int TurnCount
	{
		get
		{
			return this.turnCount;
		}
		set
		{
			this.turnCount = value;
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

	public int FlowerTurnCount
	{
		get
		{
			return this.flowerTurnCount;
		}
		set
		{
			this.flowerTurnCount = value;
		}
	}

	public int GuardTurnCount
	{
		get
		{
			return this.guardTurnCount;
		}
		set
		{
			this.guardTurnCount = value;
		}
	}

	public bool IsFlower
	{
		get
		{
			return this.isflower;
		}
		set
		{
			this.isflower = value;
		}
	}

	public float WindGuardElementMultiplier
	{
		get
		{
			return this.windGuardElementMultiplier;
		}
		set
		{
			this.windGuardElementMultiplier = value;
		}
	}

	private int NormalATB
	{
		get;
		set;
	}

	public string FlowerSlimeAnimatorControllerPath
	{
		get
		{
			return "Model/Monster/slime/SlimeFlowerAnimatorController";
		}
	}

	/// <summary>
	/// Rebuilds the effects that follow from the restored flower and guard flags: fire resist,
	/// flower ATB and the flower idle animation on this monster and on every living slime flower.
	/// </summary>
	public void OnRestored()
	{
		if (this.isflower)
		{
			this.ResistChanger.AddResist(AttackAttributes.Fire, this.FlowerResistRate());
			// Scales the parameter's current ATB, e.g. an ATB of 20 at a flower ATB slot of 150
			// becomes 30.
			this.Parameter.Atb = Mathf.RoundToInt(this.Parameter.GetAtb() * this.FlowerATBRate());
			SlimeFlower[] slime = this.GetSlime();
			this.Animation.PlayFlower();
			this.CacheAnimator.Play(AnimatorHashes.GetHash("FlowerIdle"));
			if (slime.Length > 0)
			{
				foreach (SlimeFlower slimeFlower in slime)
				{
					slimeFlower.SubAnimator.Play(AnimatorHashes.GetHash("FlowerIdle"));
					slimeFlower.IsFlower = true;
				}
			}
		}
		// Guard and flower each add their own fire resist, so both can be active at once.
		if (this.guard)
		{
			this.ResistChanger.AddResist(AttackAttributes.Fire, this.GuardResistRate());
		}
	}

	/// <summary>
	/// Every living SlimeFlower on the stage, matched by type regardless of which monster brought
	/// it in.
	/// </summary>
	public SlimeFlower[] GetSlime()
	{
		return StageObjectManager.I.StageObjects.OfType<SlimeFlower>().Alive<SlimeFlower>().ToArray<SlimeFlower>();
	}

	public DryardResistChanger ResistChanger
	{
		get
		{
			return base.ComponentCache.GetComponent<DryardResistChanger>(true);
		}
	}

	public override string GetModelPath(CHARA_TYPE char_type)
	{
		CHARA_TYPE charaType = char_type;
		if (charaType != CHARA_TYPE.DRYARD)
		{
			return "monster_Dryard";
		}
		return "monster_Dryard";
	}

	public override int LinkSkillResist
	{
		get
		{
			// Only the DRYARD_GUARDS type reads its link-skill resist from the BRAVE_SKILL_RATE
			// slot.
			if (this.CharacterType == CHARA_TYPE.DRYARD_GUARDS)
			{
				return this.GetParameter(ATTACK_NUMBERS.BRAVE_SKILL_RATE, 0);
			}
			return base.LinkSkillResist;
		}
	}

	public override string AnimatorControllerPath
	{
		get
		{
			return null;
		}
	}

	public string TentaclePrefabPath
	{
		get
		{
			return "Tentacle";
		}
	}

	public Logic_Dryard_Effect Effect
	{
		get
		{
			return (Logic_Dryard_Effect)base.Effect;
		}
	}

	public GameObject TentaclePrefab
	{
		get;
		set;
	}

	/// <summary>
	/// The base Init must run first, because the steps below use the resource, Model and Parameter
	/// it sets up.
	/// </summary>
	protected override void Init(CharacterParameter param)
	{
		base.Init(param);
		this.NormalATB = param.GetAtb();
		// Failures are only logged, so Init carries on; CreateTentacle then has no pool to draw
		// from.
		if (!this.LoadTentacle())
		{
			Debug.LogError("LoadTentacle() failed.");
		}
		if (!this.CacheTentacle())
		{
			Debug.LogError("CacheTentacle() failed.");
		}
		this.FLOWER_TRANS = new Transform[this.FLOWER_NAME.Length];
		for (int i = 0; i < this.FLOWER_NAME.Length; i++)
		{
			// Find returns null for a missing path, so entries of FLOWER_TRANS may be null.
			this.FLOWER_TRANS[i] = this.Model.Find(this.FLOWER_NAME[i]);
		}
		// Red half-transparent fan, 25 degrees wide and 20 units long, created hidden.
		this._fanArea = AIUtil.CreateFanArea(this, false);
		this._fanArea.CentralAngle = 25f;
		this._fanArea.Radius = 20f;
		this._fanArea.Color = new Color(1f, 0f, 0f, 0.5f);
		this._fanArea.Hide();
		if (this.MonsterType == MONSTER_TYPE.NORMAL)
		{
			// The slime stat block takes its character type from the first dependent character
			// resource.
			CharacterResource dependentCharactersResource = this.resource.GetDependentCharactersResource(0);
			this.slimeparameter = ScriptableObject.CreateInstance<SlimeParameter>();
			this.slimeparameter.CharaType = (CHARA_TYPE)dependentCharactersResource.id;
			this.slimeparameter.NameKeyString = Message.Ingame_msg.NAME_SLIME_FLOWER.ToString();
			// Base slime stats are scaled by the rate slots; at SLIME_RATE 120 and SLIME_ATB_RATE
			// 150 this gives ATB 36, max HP 12000, defense 6000 and a first attack power of 480.
			this.slimeparameter.Atb = Mathf.RoundToInt(24f * this.SlimeATBRate());
			this.slimeparameter.MaxHP = Mathf.RoundToInt(10000f * this.SlimeRate());
			this.slimeparameter.Defense = Mathf.RoundToInt(5000f * this.SlimeRate());
			this.slimeparameter.Level = 120;
			this.slimeparameter.AttackPowers = new int[]
			{
				Mathf.RoundToInt(400f * this.SlimeRate()),
				150
			};
			this.slimeparameter.RewardItemPer = 0;
			this.slimeparameter.RewardMoneyPer = 0;
			this.SlimeNormalATB = this.slimeparameter.GetAtb();
		}
		// Each collider sub-model that exists is moved under this object with its local transform
		// reset; missing ones are skipped.
		GameObject mainBodyCollider = this.resource.GetSubModel("DryardMainBodyCollider");
		if (mainBodyCollider != null)
		{
			mainBodyCollider.transform.parent = base.transform;
			mainBodyCollider.transform.ClearLocal();
		}
		GameObject bodyCollider = this.resource.GetSubModel("BodyCollider");
		if (bodyCollider != null)
		{
			bodyCollider.transform.parent = base.transform;
			bodyCollider.transform.ClearLocal();
		}
		GameObject slingSkillCollider = this.resource.GetSubModel("SlingSkillCollider");
		if (slingSkillCollider != null)
		{
			slingSkillCollider.transform.parent = base.transform;
			slingSkillCollider.transform.ClearLocal();
		}
	}

	/// <summary>
	/// Returns true at once if a prefab is already set, false when no path is given, otherwise
	/// whether LoadSubModel produced an object.
	/// </summary>
	private bool LoadTentacle()
	{
		if (null != this.TentaclePrefab)
		{
			return true;
		}
		if (string.IsNullOrEmpty(this.TentaclePrefabPath))
		{
			return false;
		}
		this.TentaclePrefab = this.resource.LoadSubModel(this.TentaclePrefabPath);
		return !(this.TentaclePrefab == null);
	}

	/// <summary>
	/// Pre-creates the full pool: each instance is parented under CacheTrans and handed to
	/// DestroyTentacle, which deactivates it and queues it.
	/// </summary>
	private bool CacheTentacle()
	{
		if (null == this.TentaclePrefab)
		{
			return false;
		}
		this.m_TentacleBuffer = new Queue<GameObject>();
		if (this.m_TentacleBuffer == null)
		{
			return false;
		}
		for (int i = 0; i < tentaclenum; i++)
		{
			GameObject tentacle = UnityEngine.Object.Instantiate(this.TentaclePrefab) as GameObject;
			if (tentacle != null)
			{
				tentacle.transform.parent = this.CacheTrans;
				Renderer[] componentsInChildren = tentacle.GetComponentsInChildren<Renderer>();
				for (int j = 0; j < componentsInChildren.Length; j++)
				{
					Renderer renderer = componentsInChildren[j];
					Material[] sharedMaterials = renderer.sharedMaterials;
					for (int k = 0; k < sharedMaterials.Length; k++)
					{
						Material material = sharedMaterials[k];
						// Each shared material gets the shader found by its own name, when
						// Shader.Find returns one; otherwise the material keeps its current
						// shader.
						Shader shader = Shader.Find(material.shader.name);
						if (shader)
						{
							material.shader = shader;
						}
					}
				}
				this.DestroyTentacle(tentacle, 0f);
			}
		}
		return true;
	}

	/// <summary>
	/// Returns a tentacle to the pool after time seconds: it is deactivated, and queued only while
	/// the pool holds fewer than tentaclenum, so extras stay inactive but unqueued. A null tentacle
	/// is ignored.
	/// </summary>
	public void DestroyTentacle(GameObject tentacle, float time = 0f)
	{
		if (tentacle == null)
		{
			return;
		}
		UnityUtils.InvokeAfterSeconds(this, time, delegate
		{
			tentacle.SetActive(false);
			if (this.m_TentacleBuffer.Count < tentaclenum)
			{
				this.m_TentacleBuffer.Enqueue(tentacle);
			}
		});
	}

	/// <summary>
	/// Reuses a pooled tentacle when one is queued, placing it in CacheTrans local space and
	/// activating it. Requires the pool created by CacheTentacle.
	/// </summary>
	public GameObject CreateTentacle(Vector3 position, Quaternion rotation)
	{
		if (this.m_TentacleBuffer.Count > 0)
		{
			GameObject pooledTentacle = this.m_TentacleBuffer.Dequeue();
			pooledTentacle.transform.parent = this.CacheTrans;
			pooledTentacle.transform.localPosition = position;
			pooledTentacle.transform.localRotation = rotation;
			pooledTentacle.SetActive(true);
			return pooledTentacle;
		}
		// With an empty pool a new instance is made; it is not activated here, and it joins the
		// pool only through DestroyTentacle.
		GameObject tentacle = UnityEngine.Object.Instantiate(this.TentaclePrefab) as GameObject;
		if (tentacle != null)
		{
			tentacle.transform.parent = this.CacheTrans;
			tentacle.transform.localPosition = position;
			tentacle.transform.localRotation = rotation;
		}
		return tentacle;
	}

	public override IEnumerable<LoadCommand> GetResourceLoadingCommands(MonsterParameter parameter)
	{
		base.GetResourceLoadingCommands(this.slimeparameter);
		// Yields the base loading commands for the passed parameter one by one.
		foreach (LoadCommand command in base.GetResourceLoadingCommands(parameter))
		{
			yield return command;
		}
		yield break;
	}

	public override BattleCharacterStats GetStats()
	{
		BattleCharacterStats stats = base.GetStats();
		// Guard sets the damage cut multiplier to 0.5, and it resets to 1 when guard is off.
		if (this.guard)
		{
			stats.DamageCutMultiplier = 0.5f;
		}
		else
		{
			stats.DamageCutMultiplier = 1f;
		}
		if (this.IsFlower)
		{
			// Flower scales defense and attack by FLOWER_RATE; a slot of 120 gives 1.2 times both.
			stats.Defense *= this.FlowerRate();
			stats.AttackMultiplier *= this.FlowerRate();
		}
		if (this.CharacterType == CHARA_TYPE.DRYARD_GUARDS)
		{
			// The subtraction is done in integers before dividing, e.g. a SKILL_RESIST of 99
			// leaves a multiplier of 0.01.
			stats.SkillDmgMultiplier = (100 - this.GetParameter(ATTACK_NUMBERS.SKILL_RESIST, 99)) / 100f;
		}
		return stats;
	}

	/// <summary>
	/// Chance in percent for entering the flower state; 0 while already flowering.
	/// </summary>
	public double FlowerPercent()
	{
		if (this.isflower)
		{
			return 0.0;
		}
		float hpPercent = base.Status.NormalizedHP * 100f;
		float percent = 0f;
		// The combo sum is divided by 10 in integers first, so 37 combos give 3 * 1.5 = 4.5 bonus
		// points.
		float comboBonus = (this.GetPlayerComboCount() / 10) * 1.5f;
		if (hpPercent < 10f)
		{
			percent = 100f;
		}
		else if (hpPercent < 50f)
		{
			percent = 90f;
		}
		else if (hpPercent < 60f)
		{
			percent = 70f;
		}
		else if (hpPercent < 70f)
		{
			percent = 50f;
		}
		else
		{
			// From 80% HP upward the result is 0 with no combo bonus; between 70% and 80% only the
			// combo bonus counts.
			if (hpPercent >= 80f)
			{
				return 0.0;
			}
			percent = 0f;
		}
		// The bonus is added after the HP step and the sum is capped at 100; e.g. 45% HP with 25
		// combos gives 90 + 3 = 93.
		percent += comboBonus;
		if (percent > 100f)
		{
			percent = 100f;
		}
		return (double)percent;
	}

	/// <summary>
	/// Chance in percent for calling slimes, stepped by how many living slime flowers exist: 25
	/// below 3, 10 for 3 or 4, 5 for 5 or 6, and 0 from 7 up or before turn 2. In the flower state
	/// the step is multiplied by RECALL_RATE, e.g. 25 at a slot of 150 gives 37.5.
	/// </summary>
	public double RecallPercent()
	{
		float recallRate = 1f;
		if (this.isflower)
		{
			recallRate = this.RecallRate();
		}
		int slimeCount = this.GetSlime().Length;
		if (this.turnCount < 2)
		{
			return 0.0;
		}
		if (slimeCount >= 7)
		{
			return 0.0;
		}
		if (slimeCount < 3)
		{
			return (double)(25f * recallRate);
		}
		if (slimeCount < 5)
		{
			return (double)(10f * recallRate);
		}
		if (slimeCount < 7)
		{
			return (double)(5f * recallRate);
		}
		return 0.0;
	}

	/// <summary>
	/// Enters the flower state: ATB becomes NormalATB times the flower ATB rate, and the fire
	/// resist is added.
	/// </summary>
	public void FlowerATBUpdate()
	{
		this.Parameter.Atb = Mathf.RoundToInt(this.NormalATB * this.FlowerATBRate());
		this.SpeedCounter.InitDeltaSpeed();
		this.IsFlower = true;
		this.ResistChanger.AddResist(AttackAttributes.Fire, this.FlowerResistRate());
	}

	/// <summary>
	/// Weights for attack, guard and pollen, in that order; without the flower state pollen is 0.
	/// With 45 combos in the flower state this gives 46, 32 and 22, and guard already up moves the
	/// guard weight into pollen (46, 0, 54); outside the flower state it gives 76 and 24, or 100
	/// and 0 under guard.
	/// </summary>
	public double[] AttackPercent()
	{
		int playerComboCount = this.GetPlayerComboCount();
		double attackWeight;
		double guardWeight;
		double pollenWeight;
		if (this.isflower)
		{
			attackWeight = 50 - playerComboCount / 10;
			guardWeight = 30 + playerComboCount / 10 / 2;
			if (this.guard)
			{
				guardWeight = 0.0;
			}
			pollenWeight = 100.0 - (attackWeight + guardWeight);
		}
		else
		{
			attackWeight = 80 - playerComboCount / 10;
			if (this.guard)
			{
				attackWeight = 100.0;
			}
			guardWeight = 100.0 - attackWeight;
			pollenWeight = 0.0;
		}
		return new double[]
		{
			attackWeight,
			guardWeight,
			pollenWeight
		};
	}

	/// <summary>
	/// Sums the combo count of every living non-reserve player that the Friends filter keeps.
	/// </summary>
	private int GetPlayerComboCount()
	{
		Player[] playerInstance = StageObjectUtils.Friends<Player>(StageObjectManager.I.NonReservePlayers).Alive<Player>().Select(new Func<Player, Player>(delegate(Player player)
		{
			return player;
		})).ToArray<Player>();
		int comboCount = 0;
		foreach (Player player in playerInstance)
		{
			comboCount += player.ComboCounter.ComboCount;
		}
		return comboCount;
	}

	/// <summary>
	/// Reuses a DryardAI already on the object so that a second one is never added.
	/// </summary>
	public override ICharacterAI AddAI()
	{
		DryardAI component = base.GetComponent<DryardAI>();
		if (component != null)
		{
			return component;
		}
		return base.gameObject.AddComponent<DryardAI>();
	}

	/// <summary>
	/// Reads a rate slot as a fraction: a slot of 150 becomes 1.5, and a missing slot reads 0,
	/// giving 0.
	/// </summary>
	public float FlowerRate()
	{
		return this.Parameter.AttackPowers.ElementAtOrDefault(ATTACK_NUMBERS.FLOWER_RATE) / 100f;
	}

	public float FlowerATBRate()
	{
		return this.Parameter.AttackPowers.ElementAtOrDefault(ATTACK_NUMBERS.FLOWER_ATB_RATE) / 100f;
	}

	public int CureHP()
	{
		// Heal amount as a share of max HP, e.g. max HP 50000 at a CURE_RATE slot of 20 heals
		// 10000.
		return Mathf.RoundToInt((float)base.Status.MaxHP * ((float)this.Parameter.AttackPowers.ElementAtOrDefault(ATTACK_NUMBERS.CURE_RATE) / 100f));
	}

	public float RecallRate()
	{
		return this.Parameter.AttackPowers.ElementAtOrDefault(ATTACK_NUMBERS.RECALL_RATE) / 100f;
	}

	public float SlimeRate()
	{
		return this.Parameter.AttackPowers.ElementAtOrDefault(ATTACK_NUMBERS.SLIME_RATE) / 100f;
	}

	public float SlimeATBRate()
	{
		return this.Parameter.AttackPowers.ElementAtOrDefault(ATTACK_NUMBERS.SLIME_ATB_RATE) / 100f;
	}

	public float SlimeFlowerRate()
	{
		return this.Parameter.AttackPowers.ElementAtOrDefault(ATTACK_NUMBERS.SLIME_FLOWER_RATE) / 100f;
	}

	public float SlimeFlowerATBRate()
	{
		return this.Parameter.AttackPowers.ElementAtOrDefault(ATTACK_NUMBERS.SLIME_FLOWER_ATB_RATE) / 100f;
	}

	protected override int ElementRateIndex
	{
		get
		{
			return ATTACK_NUMBERS.ELEMENT_RATE;
		}
	}

	public float WindGuardElementRate()
	{
		return this.Parameter.AttackPowers.ElementAtOrDefault(ATTACK_NUMBERS.WIND_ELEMENT_RATE) / 100f;
	}

	public float PoisonRate()
	{
		// A POISON_RATE value of 210 gives 10 * 210 / 100 = 21.
		return 10f * this.GetParameter(ATTACK_NUMBERS.POISON_RATE, 210) / 100f;
	}

	public int GuardResistRate()
	{
		// All integer math, so the division truncates before rounding, e.g. 255 gives 2550 / 100 =
		// 25.
		return Mathf.RoundToInt(10 * this.GetParameter(ATTACK_NUMBERS.GUARD_RESIST_RATE, 250) / 100);
	}

	public int FlowerResistRate()
	{
		return Mathf.RoundToInt(10 * this.GetParameter(ATTACK_NUMBERS.FLOWER_RESIST_RATE, 250) / 100);
	}

	public float RangeAttackRadius()
	{
		return this.GetParameter(ATTACK_NUMBERS.RANGE_ATTACK_RADIUS, 7);
	}

	public float GuardAttackRadius()
	{
		return this.GetParameter(ATTACK_NUMBERS.GUARD_ATTACK_RADIUS, 6);
	}
}
