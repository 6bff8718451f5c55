/*
 * Handles the mini dragon monster family. Static helpers turn a CHARA_TYPE into model, resist and
 * group names and into load commands. Init finds named bones in the loaded model and hangs
 * separate collider sub-models on them, and AddAI picks an AI component by colour. Attack values
 * come from numbered slots of Parameter.AttackPowers, listed in ATTACK_NUMBERS, which the AI and
 * breath states also read. CreateDynamically spawns enemies at run time: it fetches the resource,
 * instantiates the prefab and then initialises it.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>小龍</summary>
public class MiniDragon : Monster
{
	public const string AnimatorControllerPathString = null;
	/// <summary>
	/// Bone paths are relative to Model. Init looks each one up once and keeps the result in the
	/// matching Transform property, so renaming a bone in the model breaks that property and any
	/// collider hung on it.
	/// </summary>
	private const string HIP_NAME = "chr_null/Hips";
	private const string HEAD_NAME = "chr_null/Hips/Spine/Head";
	private const string MOUTH_NAME = "chr_null/Hips/Spine/Head/Mouse/Mouse_end";
	private const string LEFT_WING_ROOT_NAME = "chr_null/Hips/Spine/LeftWing1";
	private const string LEFT_WING_END_NAME = "chr_null/Hips/Spine/LeftWing1/LeftWing3/LeftWing_end";
	private const string RIGHT_WING_ROOT_NAME = "chr_null/Hips/Spine/RightWing1";
	private const string RIGHT_WING_END_NAME = "chr_null/Hips/Spine/RightWing1/RightWing3/RightWing_end";
	private const string TAIL_ROOT_NAME = "chr_null/Hips/Hips_root/Tail1";
	private const string TAIL_MIDDLE_NAME = "chr_null/Hips/Hips_root/Tail1/Tail2";
	private const string LEG_NAME = "chr_null/Hips/Hips_root/UpLeg/Leg";

	/// <summary>
	/// Indices into Parameter.AttackPowers and GetParameter. Slot 1, for example, is both the
	/// breath damage and, divided by 100, the gravity and ice rates.
	/// </summary>
	public static class ATTACK_NUMBERS
	{
		public const int CHARGE = 0;
		public const int BREATH = 1;
		public const int TAIL_ATTACK = 2;
		public const int ELEMENT_RATE = 3;
		public const int BREATH_RADIUS = 4;
		public const int SKILL_RESIST = 5;
		public const int BRAVE_SKILL_RATE = 6;
	}
		
	public MiniDragon()
	{
	}

	public MiniDragonSEParameter SEParam { get { return (MiniDragonSEParameter)monster_separameter; } }

	public static LoadCommand ModelLoadingCommand(CHARA_TYPE char_type)
	{
		return new LoadCommand(GetSelfModelPath(char_type), 1, false);
	}

	public static LoadCommand AnimatorControllerLoadingCommand { get { return new LoadCommand(AnimatorControllerPathString, 1, false); } }

	public static LoadCommand ResistLoadingCommand(CHARA_TYPE char_type)
	{
		return new LoadCommand(GetResistPath(char_type), 1, false);
	}

	public MiniDragonParameter Parameter { get { return (MiniDragonParameter)base.Parameter; } }

	public Logic_MiniDragon_Animation Animation { get { return (Logic_MiniDragon_Animation)base.Animation; } }

	public Logic_MiniDragon_Effect Effect { get { return (Logic_MiniDragon_Effect)base.Effect; } }

	public PlayerSeeker PlayerSeeker { get { return ComponentCache.GetComponent<PlayerSeeker>(true); } }

	/// <summary>
	/// Built from the enum name, so MINI_DRAGON_BLUE gives the group id
	/// MINI_DRAGON_MINI_DRAGON_BLUE.
	/// </summary>
	public override string GroupId { get { return GetGroupId(CharacterType); } }

	public static string GetGroupId(CHARA_TYPE chara_type)
	{
		return "MINI_DRAGON_" + chara_type;
	}

	public Transform Hip { get; private set; }

	public Transform Head { get; private set; }

	public Transform Mouth { get; private set; }

	public Transform LeftWingRoot { get; private set; }

	public Transform LeftWingEnd { get; private set; }

	public Transform RightWingRoot { get; private set; }

	public Transform RightWingEnd { get; private set; }

	public Transform TailRoot { get; private set; }

	public Transform TailMiddle { get; private set; }

	public Transform Leg { get; private set; }

	public override string GetModelPath(CHARA_TYPE char_type)
	{
		return GetSelfModelPath(char_type);
	}

	/// <summary>
	/// Both green event types share one model. Other types build the name from GetColor, so
	/// KING_MINI_DRAGON_BLUE and MINI_DRAGON_BLUE both resolve to monster_mini_dragon_blue.
	/// </summary>
	public static string GetSelfModelPath(CHARA_TYPE char_type)
	{
		switch (char_type)
		{
			case CHARA_TYPE.MINI_DRAGON_GREEN_EVENT:
				return "monster_mini_dragon_green_event";
			case CHARA_TYPE.KING_MINI_DRAGON_GREEN_EVENT:
				return "monster_mini_dragon_green_event";
			default:
				return "monster_mini_dragon_" + GetColor(char_type);
		}
	}

	/// <summary>
	/// Uses the full enum name, for example resp_MINI_DRAGON_BLUE.
	/// </summary>
	public static string GetResistPath(CHARA_TYPE chara_type)
	{
		return "resp_" + chara_type;
	}

	public override string AnimatorControllerPath { get { return AnimatorControllerPathString; } }

	public override int LinkSkillResist
	{
		get
		{
			// Only guards override this: they read slot BRAVE_SKILL_RATE (6) through GetParameter
			// with 0 as its second argument. Every other type keeps the base value.
			if (CharacterType == CHARA_TYPE.MINI_DRAGON_GUARDS)
			{
				return GetParameter(ATTACK_NUMBERS.BRAVE_SKILL_RATE, 0);
			}
			return base.LinkSkillResist;
		}
	}

	/// <summary>
	/// The resource is keyed by the numeric chara type, and the instance is initialised as an enemy
	/// with that same resource before its attack base effect is switched off.
	/// </summary>
	public static MiniDragon CreateDynamically(MonsterParameter parameter, Vector3 position, Quaternion rotation)
	{
		CharacterResource resource = StageObjectResourceProvider.GetCharacterResource((int)parameter.CharaType);
		var prefab = resource.GetPrefab<MiniDragon>();
		var instance = (MiniDragon)Instantiate(prefab, position, rotation);
		instance.Init(parameter, PLAYER_TYPE.ENEMY, resource);
		instance.UI.SetAttackBaseEffect(false);
		return instance;
	}

	protected override void Init(CharacterParameter param)
	{
		// base.Init runs first, because the bone lookups below read Model and the colliders come
		// from resource.
		base.Init(param);

		Hip = Model.Find(HIP_NAME);
		Head = Model.Find(HEAD_NAME);
		Mouth = Model.Find(MOUTH_NAME);
		LeftWingRoot = Model.Find(LEFT_WING_ROOT_NAME);
		LeftWingEnd = Model.Find(LEFT_WING_END_NAME);
		RightWingRoot = Model.Find(RIGHT_WING_ROOT_NAME);
		RightWingEnd = Model.Find(RIGHT_WING_END_NAME);
		TailRoot = Model.Find(TAIL_ROOT_NAME);
		TailMiddle = Model.Find(TAIL_MIDDLE_NAME);
		Leg = Model.Find(LEG_NAME);

		// Each collider sub-model is re-parented to one bone and then ClearLocal is applied. Body
		// pieces go on Hip, the head on Head, wing pieces on the wing root and end bones, and the
		// tail on TailMiddle.
		var mainBodyCollider = resource.GetSubModel("MiniDragonMainBodyCollider");
		if (mainBodyCollider != null)
		{
			mainBodyCollider.transform.parent = Hip;
			mainBodyCollider.transform.ClearLocal();
		}

		var subBodyCollider = resource.GetSubModel("MiniDragonSubBodyCollider");
		if (subBodyCollider != null)
		{
			subBodyCollider.transform.parent = Hip;
			subBodyCollider.transform.ClearLocal();
		}

		var headCollider = resource.GetSubModel("MiniDragonHeadCollider");
		if (headCollider != null)
		{
			headCollider.transform.parent = Head;
			headCollider.transform.ClearLocal();
		}

		var leftMainWingCollider = resource.GetSubModel("MiniDragonLeftMainWingCollider");
		if (leftMainWingCollider != null)
		{
			leftMainWingCollider.transform.parent = LeftWingRoot;
			leftMainWingCollider.transform.ClearLocal();
		}

		var leftSubWingCollider = resource.GetSubModel("MiniDragonLeftSubWingCollider");
		if (leftSubWingCollider != null)
		{
			leftSubWingCollider.transform.parent = LeftWingEnd;
			leftSubWingCollider.transform.ClearLocal();
		}

		var rightMainWingCollider = resource.GetSubModel("MiniDragonRightMainWingCollider");
		if (rightMainWingCollider != null)
		{
			rightMainWingCollider.transform.parent = RightWingRoot;
			rightMainWingCollider.transform.ClearLocal();
		}

		var rightSubWingCollider = resource.GetSubModel("MiniDragonRightSubWingCollider");
		if (rightSubWingCollider != null)
		{
			rightSubWingCollider.transform.parent = RightWingEnd;
			rightSubWingCollider.transform.ClearLocal();
		}

		var tailCollider = resource.GetSubModel("MiniDragonTailCollider");
		if (tailCollider != null)
		{
			tailCollider.transform.parent = TailMiddle;
			tailCollider.transform.ClearLocal();
		}

		// A missing collider only logs a warning; the ones that were found stay attached.
		if (mainBodyCollider == null ||
			subBodyCollider == null ||
			headCollider == null ||
			leftMainWingCollider == null ||
			leftSubWingCollider == null ||
			rightMainWingCollider == null ||
			rightSubWingCollider == null ||
			tailCollider == null)
		{
			Debug.LogWarning("Failed Load MiniDragon Collider");
		}
	}

	public override ICharacterAI AddAI()
	{
		// Normal and king versions of a colour share one AI, and green event types use the green
		// AI. Any type not listed, such as MINI_DRAGON or MINI_DRAGON_GUARDS, gets the plain
		// MiniDragonAI.
		switch (CharacterType)
		{
			case CHARA_TYPE.MINI_DRAGON_BLUE:
			case CHARA_TYPE.KING_MINI_DRAGON_BLUE:
				return gameObject.AddComponent<MiniDragonBlueAI>();
			case CHARA_TYPE.MINI_DRAGON_DARK:
			case CHARA_TYPE.KING_MINI_DRAGON_DARK:
				return gameObject.AddComponent<MiniDragonDarkAI>();
			case CHARA_TYPE.MINI_DRAGON_GREEN:
			case CHARA_TYPE.KING_MINI_DRAGON_GREEN:
			case CHARA_TYPE.MINI_DRAGON_GREEN_EVENT:
			case CHARA_TYPE.KING_MINI_DRAGON_GREEN_EVENT:
				return gameObject.AddComponent<MiniDragonGreenAI>();
			case CHARA_TYPE.MINI_DRAGON_FREEZE:
			case CHARA_TYPE.KING_MINI_DRAGON_FREEZE:
				return gameObject.AddComponent<MiniDragonFreezeAI>();
			default:
				{
					var ai = gameObject.AddComponent<MiniDragonAI>();
					if (ai != null) return ai;
					return gameObject.AddComponent<MiniDragonAI>();
				}
		}
	}

	public override BattleCharacterStats GetStats()
	{
		BattleCharacterStats stats = base.GetStats();

		// Guards turn slot SKILL_RESIST (5) into a skill damage multiplier, with 99 as
		// GetParameter's second argument. A value of 30 gives (100 - 30) / 100 = 0.7.
		if (CharacterType == CHARA_TYPE.MINI_DRAGON_GUARDS)
		{
			stats.SkillDmgMultiplier = (100 - GetParameter(ATTACK_NUMBERS.SKILL_RESIST, 99)) / 100.0f;
		}

		return stats;
	}

	private static string GetColor(CHARA_TYPE char_type)
	{
		// Splits the enum name on underscores. King types take the fourth piece
		// (KING_MINI_DRAGON_BLUE gives blue) and others take the third (MINI_DRAGON_FREEZE gives
		// freeze). The two plain types are fixed to red.
		string[] str = char_type.ToString().Split(new char[] { '_' });
		switch (char_type)
		{
			case CHARA_TYPE.MINI_DRAGON:
			case CHARA_TYPE.KING_MINI_DRAGON:
				return "red";
			case CHARA_TYPE.KING_MINI_DRAGON_BLUE:
			case CHARA_TYPE.KING_MINI_DRAGON_GREEN:
			case CHARA_TYPE.KING_MINI_DRAGON_YELLOW:
			case CHARA_TYPE.KING_MINI_DRAGON_DARK:
			case CHARA_TYPE.KING_MINI_DRAGON_GREEN_EVENT:
			case CHARA_TYPE.KING_MINI_DRAGON_WHITE:
			case CHARA_TYPE.KING_MINI_DRAGON_FREEZE:
				return str[3].ToLower();
			default:
				if (str.Length < 2) return "red";
				return str[2].ToLower();
		}
	}

	public float GravityAttackRate()
	{
		// Slot BREATH divided by 100, so a stored 150 gives 1.5. ElementAtOrDefault yields the
		// default when the list has fewer than two entries, which makes the rate 0.
		return Parameter.AttackPowers.ElementAtOrDefault(ATTACK_NUMBERS.BREATH) / 100f;
	}

	public float IceAttackRate()
	{
		// Reads the same slot as GravityAttackRate, so the two rates are always equal.
		return Parameter.AttackPowers.ElementAtOrDefault(ATTACK_NUMBERS.BREATH) / 100f;
	}

	/// <summary>
	/// The raw slot 4 value, not scaled by 100.
	/// </summary>
	public float BREATH_RADIUS { get { return Parameter.AttackPowers.ElementAtOrDefault(ATTACK_NUMBERS.BREATH_RADIUS); } }

	/// <summary>
	/// Points the base class at slot 3 for the element rate.
	/// </summary>
	protected override int ElementRateIndex { get { return ATTACK_NUMBERS.ELEMENT_RATE; } }
}
