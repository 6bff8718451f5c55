/*
 * Defines the slime monster. It picks a model path by character type, falling back to the plain
 * slime model, exposes slime-typed views of its effect, sound, SE and parameter objects, and
 * attaches SlimeAI. Per-type tuning is read from the attack-power table through the ATTACK_NUMBERS
 * slots. That tuning covers the knight's combo-to-damage conversion, the guard's skill and
 * link-skill resistance, and the percent rate. The serialized poisonflg decides whether a normal
 * charge hit also poisons.
 */
using System.Collections.Generic;
using UnityEngine;

public class Slime : Monster
{
	[SerializeField]
	private bool poisonflg;

	/// <summary>
	/// Types missing here, such as SLIME_GUARDS, SLIME_ZOMBIE_EN or the fourth to eighth event
	/// slimes, get the plain slime model through GetModelPath's fallback.
	/// </summary>
	private Dictionary<CHARA_TYPE, string> model_paths = new Dictionary<CHARA_TYPE, string>
	{
		{
			CHARA_TYPE.SLIME,
			"Model/Monster/slime/slime"
		},
		{
			CHARA_TYPE.KING_SLIME,
			"Model/Monster/slime/slime"
		},
		{
			CHARA_TYPE.SLIME_EVENT_FIRST,
			"Model/Monster/slime/slime"
		},
		{
			CHARA_TYPE.SLIME_EVENT_SECOND,
			"Model/Monster/slime/slime"
		},
		{
			CHARA_TYPE.SLIME_EVENT_THIRD,
			"Model/Monster/slime/slime"
		},
		{
			CHARA_TYPE.GOLD_SLIME,
			"monster_slime_gold"
		},
		{
			CHARA_TYPE.KING_GOLD_SLIME,
			"monster_slime_gold"
		},
		{
			CHARA_TYPE.POISON_SLIME,
			"monster_slime_poison"
		},
		{
			CHARA_TYPE.KING_POISON_SLIME,
			"monster_slime_poison"
		},
		{
			CHARA_TYPE.ORANGE_SLIME,
			"monster_slime_orange"
		},
		{
			CHARA_TYPE.RED_SLIME,
			"monster_slime_red"
		},
		{
			CHARA_TYPE.YELLOW_SLIME,
			"monster_slime_yellow"
		},
		{
			CHARA_TYPE.SILVER_SLIME,
			"monster_slime_silver"
		},
		{
			CHARA_TYPE.KING_SILVER_SLIME,
			"monster_slime_silver"
		},
		{
			CHARA_TYPE.CHERRY_SLIME,
			"monster_slime_sakura"
		},
		{
			CHARA_TYPE.KING_CHERRY_SLIME,
			"monster_slime_sakura"
		},
		{
			CHARA_TYPE.TANUKI_SLIME,
			"monster_slime_tanuki"
		},
		{
			CHARA_TYPE.FIRE_SLIME,
			"monster_slime_fire"
		},
		{
			CHARA_TYPE.DARK_SLIME,
			"monster_slime_dark"
		},
		{
			CHARA_TYPE.SLIME_ELEC,
			"monster_slime_elec"
		},
		{
			CHARA_TYPE.SLIME_ICE,
			"monster_slime_ice"
		},
		{
			CHARA_TYPE.SLIME_AERO,
			"monster_slime_aero"
		},
		{
			CHARA_TYPE.SLIME_HOLY,
			"monster_slime_holy"
		},
		{
			CHARA_TYPE.SLIME_SNOW,
			"monster_slime_snow"
		},
		{
			CHARA_TYPE.SLIME_RICECAKE,
			"monster_slime_ricecake"
		},
		{
			CHARA_TYPE.SLIME_TOASTED_RICECAKE,
			"monster_slime_toasted_ricecake"
		},
		{
			CHARA_TYPE.KING_SLIME_DARUMA,
			"monster_slime_daruma"
		},
		{
			CHARA_TYPE.SLIME_FLOWER,
			"monster_slime_flower"
		},
		{
			CHARA_TYPE.SLIME_KNIGHT,
			"monster_slime_knight"
		},
		{
			CHARA_TYPE.SLIME_GREEN,
			"monster_slime_green"
		},
		{
			CHARA_TYPE.KING_SLIME_GREEN,
			"monster_king_slime_green"
		},
		{
			CHARA_TYPE.SLIME_ZOMBIE,
			"monster_slime_zombie"
		},
		{
			CHARA_TYPE.KING_SLIME_ZOMBIE,
			"monster_king_slime_zombie"
		},
		{
			CHARA_TYPE.SLIME_SAMURAI,
			"monster_slime_samurai"
		},
		{
			CHARA_TYPE.SLIME_MASK,
			"monster_slime_mask"
		},
		{
			CHARA_TYPE.SLIME_BRIDE,
			"monster_slime_bride"
		}
	};

	public bool PoisonFlg => poisonflg;

	public SlimeSEParameter SEParam => (SlimeSEParameter)monster_separameter;

	public Logic_Slime_Effect Effect => (Logic_Slime_Effect)base.Effect;

	public Logic_Slime_Sound Sound => (Logic_Slime_Sound)base.Sound;

	public new SlimeParameter Parameter => (SlimeParameter)base.Parameter;

	/// <summary>
	/// Concatenating the enum gives its name, e.g. a FIRE_SLIME yields "Slime_FIRE_SLIME", so each
	/// type forms its own group.
	/// </summary>
	public override string GroupId => "Slime_" + Parameter.CharaType;

	public Animator SubAnimator { get; set; }

	public override string GetModelPath(CHARA_TYPE char_type)
	{
		string v = string.Empty;
		Debug.Log("quinn: " + char_type);
		if (model_paths.TryGetValue(char_type, out v))
		{
			Debug.Log("quinn: " + v);
			return v;
		}
		// Any type without an entry falls back to the SLIME model path.
		return model_paths[CHARA_TYPE.SLIME];
	}

	public override string AnimatorControllerPath => null;

	public override int LinkSkillResist
	{
		get
		{
			// Only SLIME_GUARDS overrides link-skill resistance, taking the value from the
			// BRAVE_SKILL_RATE slot.
			if (base.CharacterType == CHARA_TYPE.SLIME_GUARDS)
			{
				return GetParameter(ATTACK_NUMBERS.BRAVE_SKILL_RATE, 0);
			}
			return base.LinkSkillResist;
		}
	}

	public override ICharacterAI AddAI()
	{
		// Reuses an existing SlimeAI, so calling AddAI again does not stack components.
		SlimeAI component = GetComponent<SlimeAI>();
		if (component != null)
		{
			return component;
		}
		return base.gameObject.AddComponent<SlimeAI>();
	}

	public override BattleCharacterStats GetStats()
	{
		BattleCharacterStats stats = base.GetStats();
		if (base.CharacterType == CHARA_TYPE.SLIME_KNIGHT)
		{
			// Only SLIME_KNIGHT turns on combo-count damage conversion.
			stats.ComboCountConvertDamage = true;
		}
		if (base.CharacterType == CHARA_TYPE.SLIME_GUARDS)
		{
			// The slot holds a percentage resisted. For example, 40 gives (100 - 40) / 100 = 0.6,
			// and 99 gives 0.01.
			stats.SkillDmgMultiplier = (100 - GetParameter(ATTACK_NUMBERS.SKILL_RESIST, 99)) / 100f;
		}
		return stats;
	}

	protected override int ElementRateIndex => ATTACK_NUMBERS.ELEMENT_RATE;

	public float PercentRate()
	{
		// Stored as a whole percentage, e.g. 10 becomes 0.1. SlimeAttackState uses it as the
		// knight's Gravity attribute value.
		return GetParameter(ATTACK_NUMBERS.PERCENT_RATE, 10) / 100f;
	}

	/// <summary>
	/// Slot indices into the slime's attack-power table. CHARGE is the base charge power;
	/// PERCENT_RATE, SKILL_RESIST and the two knock-back slots are read as hundredths where used.
	/// </summary>
	public static class ATTACK_NUMBERS
	{
		public const int CHARGE = 0;

		public const int ELEMENT_RATE = 1;

		public const int SCALE_RATE = 2;

		public const int PERCENT_RATE = 3;

		public const int SKILL_RESIST = 4;

		public const int BRAVE_SKILL_RATE = 5;

		public const int KNOCK_BACK_SPEED = 6;

		public const int KNOCK_BACK_DURATION = 7;
	}
}
