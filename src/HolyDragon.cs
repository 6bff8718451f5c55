/*
 * Configures a dragon boss: its model name, the collider prefab for each bone, its AI component,
 * and a camera distance 5 units past the base Dragon's. ATTACK_NUMBERS names the indices passed to
 * GetParameter. Tuning values for attack rates, summon limits and the stats of summoned minions
 * are read by index, each call giving a fallback number beside it. SetMiniDraParam fills a
 * minion's parameter from those indices, and DragonSummonState calls it for each minion it spawns.
 * WindDragon derives from this class and inherits the model and the bone mapping.
 */
using System.Collections.Generic;

public class HolyDragon : Dragon
{
	/// <summary>
	/// These numbers are positions in the list that GetParameter reads. Changing one changes which
	/// entry every caller gets, including the rate and summon lookups in HolyDragonAI.
	/// </summary>
	public static class ATTACK_NUMBERS
	{
		public const int FIRE_BALL = 0;
		public const int METEOR = 1;
		public const int TAIL_ATTACK = 2;
		public const int SHOCKWAVE = 3;
		public const int ROAR = 4;
		public const int BOMB = 5;
		public const int EX_ELEMENT_RATE = 6;

		public const int FLUTTER_RATE_1 = 7;
		public const int FLUTTER_RATE_2 = 8;
		public const int FLUTTER_RATE_3 = 9;
		public const int FLUTTER_RATE_4 = 10;

		public const int FIRE_BALL_RATE_1 = 11;
		public const int FIRE_BALL_RATE_2 = 12;
		public const int FIRE_BALL_RATE_3 = 13;
		public const int FIRE_BALL_RATE_4 = 14;

		public const int METEOR_RATE_1 = 15;
		public const int METEOR_RATE_2 = 16;
		public const int METEOR_RATE_3 = 17;
		public const int METEOR_RATE_4 = 18;

		public const int ROAR_RATE_1 = 19;
		public const int ROAR_RATE_2 = 20;
		public const int ROAR_RATE_3 = 21;
		public const int ROAR_RATE_4 = 22;
		public const int ROAR_RANGE = 23;
		public const int ROAR_TURN = 24;

		public const int BOMB_RATE_1 = 25;
		public const int BOMB_RATE_2 = 26;
		public const int BOMB_RATE_3 = 27;
		public const int BOMB_RATE_4 = 28;
		public const int BOMB_RANGE = 29;
		public const int BOMB_DISTANCE = 30;
		public const int BOMB_SKILL_DMG = 31;

		public const int SUMMON_CNT_MAX = 32;
		public const int SUMMON_CNT_MIDDLE = 33;
		public const int SUMMON_CNT_MIN = 34;
		public const int SUMMON_RATE_1 = 35;
		public const int SUMMON_RATE_2 = 36;
		public const int SUMMON_RATE_3 = 37;

		public const int MINI_DRA_ATB = 38;
		public const int MINI_DRA_HP = 39;
		public const int MINI_DRA_DEF = 40;
		public const int MINI_DRA_LV = 41;
		public const int MINI_DRA_TACKLE = 42;
		public const int MINI_DRA_BREATH = 43;
		public const int MINI_DRA_TAIL = 44;
		public const int MINI_DRA_ELEM_RATE = 45;
		public const int MINI_DRA_BREATH_RANGE = 46;
	}

	/// <summary>
	/// Each pair links a bone name to the collider prefab name for that bone. The list is static,
	/// so all instances share it.
	/// </summary>
	private static List<KeyValuePair<string, string>> HOLY_DRAGON_PREFAB_PATHS_FOR_BONE_NAMES = new List<KeyValuePair<string, string>>()
	{
		new KeyValuePair<string, string>("head", "DragonHeadCollider"),
		new KeyValuePair<string, string>("left_wing", "DragonLeftMainWingCollider"),
		new KeyValuePair<string, string>("right_wing", "DragonRightMainWingCollider"),
		new KeyValuePair<string, string>("tail_c", "DragonTailMiddleCollider"),
		new KeyValuePair<string, string>("tail_d", "DragonTailEndCollider"),
		new KeyValuePair<string, string>("body", "HolyDragonBodyCollider"),
		new KeyValuePair<string, string>("spine_b","HolyDragonNeckCollider")
	};

	public HolyDragonParameter Parameter { get { return (HolyDragonParameter)base.Parameter; } }

	/// <summary>
	/// The type argument is ignored, so every character served by this class, WindDragon included,
	/// gets the same model name.
	/// </summary>
	public override string GetModelPath(CHARA_TYPE char_type) { return "monster_dragon_holy"; }

	public override string AnimatorControllerPath { get { return null; } }

	protected override IEnumerable<KeyValuePair<string, string>> PrefabPathsForBoneNames
	{
		get { return HOLY_DRAGON_PREFAB_PATHS_FOR_BONE_NAMES; }
	}

	/// <summary>
	/// The base commands are passed through unchanged, and no extra resources are queued here.
	/// </summary>
	public override IEnumerable<LoadCommand> GetResourceLoadingCommands(MonsterParameter parameter)
	{
		foreach (var command in base.GetResourceLoadingCommands(parameter))
			yield return command;
	}

	public override float CameraDistance { get { return base.CameraDistance + 5; } }

	/// <summary>
	/// An existing HolyDragonAI component is reused, so calling this again does not add a second
	/// one.
	/// </summary>
	public override ICharacterAI AddAI()
	{
		var ai = GetComponent<HolyDragonAI>();
		if (ai != null)
			return ai;
		return gameObject.AddComponent<HolyDragonAI>();
	}

	protected override int ElementRateIndex { get { return ATTACK_NUMBERS.EX_ELEMENT_RATE; } }


	/// <summary>
	/// Raw_Maytra からとってきたとりあえずの値。
	/// </summary>
	public override void SetMiniDraParam(ref MiniDragonParameter parameter)
	{
		// The second argument of each call is the fallback handed to GetParameter along with the
		// index.
		parameter.Atb = GetParameter(ATTACK_NUMBERS.MINI_DRA_ATB, 50);
		parameter.MaxHP = GetParameter(ATTACK_NUMBERS.MINI_DRA_HP, 4050);
		parameter.Defense = GetParameter(ATTACK_NUMBERS.MINI_DRA_DEF, 245);
		parameter.Level = GetParameter(ATTACK_NUMBERS.MINI_DRA_LV, 10);

		// The positions in this array follow the order tackle, breath, tail, element rate, breath
		// range, which matches the MINI_DRA constants 42 to 46.
		parameter.AttackPowers = new int[]
		{
			GetParameter(ATTACK_NUMBERS.MINI_DRA_TACKLE, 456),
			GetParameter(ATTACK_NUMBERS.MINI_DRA_BREATH, 912),
			GetParameter(ATTACK_NUMBERS.MINI_DRA_TAIL, 319),
			GetParameter(ATTACK_NUMBERS.MINI_DRA_ELEM_RATE, 100),
			GetParameter(ATTACK_NUMBERS.MINI_DRA_BREATH_RANGE, 6),
		};
	}
}
