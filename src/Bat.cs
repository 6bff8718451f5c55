/*
 * Defines the bat monster. It maps each bat character type to its model resource name, hands turn
 * decisions to BatAI, and on Init attaches the body collider and builds the fan-shaped area the
 * sonic attack hits. The ATTACK_NUMBERS constants are indexes into Parameter.AttackPowers, read
 * through Monster.GetParameter and GetElementAttackPower, so attack, element rate and resist
 * values all come from one per-monster array. BAT_GUARDS is special-cased so that LinkSkillResist
 * and GetStats read extra slots of that array.
 */
using UnityEngine;

public class Bat : Monster
{
	/// <summary>
	/// Slot indexes into Parameter.AttackPowers; the array holds rates and resistances as well as
	/// attack powers, so each index names what its slot means for a bat.
	/// </summary>
	public static class ATTACK_NUMBERS
	{
		public const int ATTACK       = 0;
		public const int SP_ATTACK    = 1;
		public const int SONIC_ATTACK = 2;
		public const int CURE_RATE    = 3;
		public const int ELEMENT_RATE = 4;
		public const int SKILL_RESIST = 5;
		public const int BRAVE_SKILL_RATE = 6;

	}

	/// <summary>
	/// A direct cast, so a serialized parameter of any other non-null type throws
	/// InvalidCastException when this is read.
	/// </summary>
	public	new	BatSEParameter	SEParam		{ get { return (BatSEParameter)monster_separameter; } } 

	public const string	AnimatorControllerPathString = null;

	private const string Hip_NAME = "Root/Waist/Hip";

	[SerializeField]
	bool ShowFanArea = false;

	public enum AttackType
	{
		BIT_HP = 1,
		BIT_SP = 2,
		BIT_COMBO = 4,

	}

	/// <summary>
	/// Static, so the model load command can be built from a character type before any Bat exists.
	/// </summary>
	public static LoadCommand ModelLoadingCommand(CHARA_TYPE char_type)
		{ return new LoadCommand(GetSelfModelPath(char_type), 1); }

	public static LoadCommand AnimatorControllerLoadingCommand
		{ get { return new LoadCommand(AnimatorControllerPathString, 1); } }

	public Transform Hip { get; private set; }

	public new BatParameter Parameter
		{ get { return (BatParameter)base.Parameter; } }

	public new Logic_Bat_Effect Effect
		{ get { return (Logic_Bat_Effect)base.Effect; } }

	public PlayerSeeker PlayerSeeker
		{ get { return ComponentCache.GetComponent<PlayerSeeker>(); } }

	public FanArea FanArea
		{ get { return _fanArea; } }

	public override string GetModelPath(CHARA_TYPE char_type)
		{ return GetSelfModelPath(char_type); }
	/// <summary>
	/// Elemental drain bats are matched in the outer switch and plain bats in the inner one; any
	/// other type, BAT_GUARDS included, falls through both defaults to "monster_bat". For example
	/// BAT_ICE misses every outer case and returns "monster_bat_ice".
	/// </summary>
	public static string GetSelfModelPath(CHARA_TYPE char_type)
	{
		switch(char_type)
		{
		case CHARA_TYPE.DRAIN_BAT:
			return "monster_drain_bat";
		case CHARA_TYPE.DRAIN_BAT_FIRE:
			return "monster_drain_bat_fire";
		case CHARA_TYPE.DRAIN_BAT_ICE:
			return "monster_drain_bat_ice";
		case CHARA_TYPE.DRAIN_BAT_AERO:
			return "monster_drain_bat_aero";
		case CHARA_TYPE.DRAIN_BAT_ELEC:
			return "monster_drain_bat_elec";
		case CHARA_TYPE.DRAIN_BAT_CHAOS:
			return "monster_drain_bat_chaos";
		case CHARA_TYPE.DRAIN_BAT_HOLY:
			return "monster_drain_bat_holy";
		default:
			switch (char_type)
			{
			case CHARA_TYPE.BAT:
				return "monster_bat";
			case CHARA_TYPE.BAT_FIRE:
				return "monster_bat_fire";
			case CHARA_TYPE.BAT_ICE:
				return "monster_bat_ice";
			case CHARA_TYPE.BAT_AERO:
				return "monster_bat_aero";
			case CHARA_TYPE.BAT_ELEC:
				return "monster_bat_elec";
			case CHARA_TYPE.BAT_CHAOS:
				return "monster_bat_chaos";
			case CHARA_TYPE.BAT_HOLY:
				return "monster_bat_holy";
			default:
				break;
			}
			break;
		}
		return "monster_bat";
	}

	/// <summary>
	/// For BAT_GUARDS the value comes from slot 6 of AttackPowers; GetParameter yields 0 if the
	/// array is shorter than that.
	/// </summary>
	public override int LinkSkillResist
	{
		get
		{
			if(CharacterType == CHARA_TYPE.BAT_GUARDS)
			{
				return GetParameter(ATTACK_NUMBERS.BRAVE_SKILL_RATE);
			}

			return base.LinkSkillResist;
		}
	}

	public override string AnimatorControllerPath { get { return null; } }

	/// <summary>
	/// Looks up the resource by character type, instantiates its Bat prefab at the given pose,
	/// initialises it as an enemy and turns off the attack base effect on its UI.
	/// </summary>
	public static Bat CreateDynamically(MonsterParameter parameter, Vector3 position, Quaternion rotation)
	{
		var characterResource = StageObjectResourceProvider.GetCharacterResource((int)parameter.CharaType);
		var prefab            = characterResource.GetPrefab<Bat>();
		var bat               = (Bat)Instantiate(prefab, position, rotation);
		bat.Init(parameter, PLAYER_TYPE.ENEMY, characterResource);
		bat.UI.SetAttackBaseEffect(false);
		return bat;
	}
	
	/// <summary>
	/// Reuses an existing BatAI, so repeated calls never add a second one.
	/// </summary>
	public override ICharacterAI AddAI()
	{
		var ai = GetComponent<BatAI>();
		if (ai != null)
			return ai;

		return gameObject.AddComponent<BatAI>();
	}

	public override BattleCharacterStats GetStats()
	{
		var baseStats = base.GetStats();
		if (this.CharacterType == CHARA_TYPE.BAT_GUARDS)
		{
			// The multiplier is (100 - slot 5) / 100, using 99 when slot 5 is missing: a value of
			// 30 gives 0.7, and the default 99 gives 0.01.
			baseStats.SkillDmgMultiplier = (100 - GetParameter(ATTACK_NUMBERS.SKILL_RESIST, 99)) / 100.0f;
		}

		return baseStats;
	}

	/// <summary>
	/// base.Init must run first because it sets Model, which the Hip lookup needs.
	/// </summary>
	protected override void Init(CharacterParameter param)
	{
		base.Init(param);

		// The body collider is reparented to the bat and its local transform reset, so it follows
		// the character.
		Hip = Model.Find(Hip_NAME);

		var mainBodyCollider = resource.GetSubModel("MainBodyCollider");
		mainBodyCollider.transform.parent = transform;
		mainBodyCollider.transform.ClearLocal();

		// The angle comes from the parameter, but the radius is fixed at 20; BatSonicAttackState
		// uses this area to pick its damage targets, and ShowFanArea only decides whether it is
		// drawn.
		_fanArea = AIUtil.CreateFanArea(this);
		_fanArea.CentralAngle = Parameter.SonicAttackCentralAngle;
		_fanArea.Radius = 20.0f;
		_fanArea.Color = new Color(1.0f, 0.0f, 0.0f, 0.5f);

		if (ShowFanArea)
			_fanArea.Show();
		else
			_fanArea.Hide();
	}

	/// <summary>
	/// Null until Init has run.
	/// </summary>
	FanArea _fanArea;

	/// <summary>
	/// Points element scaling at slot 4, so GetElementAttackPower multiplies an attack by that slot
	/// as a percentage.
	/// </summary>
	protected override int ElementRateIndex
	{
		get
		{
			return ATTACK_NUMBERS.ELEMENT_RATE;
		}
	}

}
