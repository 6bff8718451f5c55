/*
 * The mushroom monster casts the base animation, effect, sound and parameter components to their
 * mushroom types. It pairs bone aliases with collider prefabs and gives the AI and states access
 * to the jump-attack throwables and the small-mushroom scatterer. Guard mushrooms
 * (MUSHROOM_GUARDS) read their link-skill resistance and skill-damage reduction from extra
 * parameter slots.
 */
using System.Collections.Generic;
using UnityEngine;

public class Mushroom : Monster, IJumpAttacker
{
	/// <summary>
	/// These are indexes into the attack-power parameters. The attack states use JUMP_ATTACK and
	/// SMALL_MUSHROOM_ATTACK; only guard mushrooms read the last two.
	/// </summary>
	public static class ATTACK_NUMBERS
	{
		public const int JUMP_ATTACK = 0;
		public const int SMALL_MUSHROOM_ATTACK = 1;
		public const int SKILL_RESIST = 2;
		public const int BRAVE_SKILL_RATE = 3;
	}

	const string MODEL = "monster_mushroom";

	[SerializeField] JumpAttackThrowable _FirstJumpAttack;
	[SerializeField] JumpAttackThrowable _SecondJumpAttack;

	/// <summary>
	/// Each alias names a bone path under the model.
	/// </summary>
	static Dictionary<string,string> BONE_NAMES_FOR_ALIASES = new Dictionary<string,string>(){
		{ "spine_root", "spine" },
		{ "spine_top", "spine/spine2/spine3/spine4" }
	};

	/// <summary>
	/// This is a list rather than a dictionary because spine_top carries two collider prefabs.
	/// </summary>
	static List<KeyValuePair<string, string>> PREFAB_PATHS_FOR_BONE_NAMES = new List<KeyValuePair<string, string>>(){
		new KeyValuePair<string,string>( "spine_root", "MushroomBodyCollider" ),
		new KeyValuePair<string,string>( "spine_top", "MushroomCoreCollider" ),
		new KeyValuePair<string,string>( "spine_top", "MushroomCapCollider" )
	};

	public MushroomSEParameter SEParam { get { return (MushroomSEParameter)monster_separameter; } }

	public new MushroomParameter Parameter { get { return (MushroomParameter)base.Parameter; } }

	public new Logic_Mushroom_Animation Animation { get { return (Logic_Mushroom_Animation)base.Animation; } }
	public new Logic_Mushroom_Effect Effect { get { return (Logic_Mushroom_Effect)base.Effect; } }
	public new Logic_Mushroom_Sound Sound { get { return (Logic_Mushroom_Sound)base.Sound; } }

	public Mushroom_SmallMushroomScatter SmallMushroomScatter { get; private set; }

	 public JumpAttackThrowable FirstJumpAttack { get { return _FirstJumpAttack; } }
	 public JumpAttackThrowable SecondJumpAttack { get { return _SecondJumpAttack; } }

	/// <summary>
	/// True only while a MushroomScatterAttackState component exists on this object and reports an
	/// active small-mushroom attack.
	/// </summary>
	public bool IsSmallMushroomAttacking
	{
		get { 
			var state = GetComponent<MushroomScatterAttackState>();
			return state && state.IsSmallMushroomAttacking;
		}
	}

    public override string GetModelPath( CHARA_TYPE char_type )
	{
		return MODEL;
	}
    public override string AnimatorControllerPath
    {
        get { return null; }
    }

	public override int LinkSkillResist
	{
		get {
			if (CharacterType == CHARA_TYPE.MUSHROOM_GUARDS)
				return GetParameter(ATTACK_NUMBERS.BRAVE_SKILL_RATE, 0);
			else return base.LinkSkillResist;
		}
	}

    protected override Dictionary<string, string> BoneNamesForAliases{get{return BONE_NAMES_FOR_ALIASES;}}
    protected override IEnumerable<KeyValuePair<string,string>> PrefabPathsForBoneNames{get{return PREFAB_PATHS_FOR_BONE_NAMES;}}

    /// <summary>
    /// An existing MushroomAI is reused, so calling AddAI twice does not attach a second one.
    /// </summary>
    public override ICharacterAI AddAI()
    {
		var ai = GetComponent<MushroomAI>();
		if( ai != null ) return ai;
        return gameObject.AddComponent<MushroomAI>();
    }
	
	public override BattleCharacterStats GetStats()
	{
		BattleCharacterStats stats = base.GetStats();

        if (CharacterType == CHARA_TYPE.MUSHROOM_GUARDS)
		{
			// For example, a SKILL_RESIST of 30 gives (100 − 30) / 100 = 0.7, so skills deal 70%
			// damage.
			stats.SkillDmgMultiplier =
				(100f - GetParameter(ATTACK_NUMBERS.SKILL_RESIST, 99)) / 100f;
		}
		
		return stats;
	}

	public GimmickResource GetSmallMushroomResource()
	{
		// The small mushroom is gimmick resource index 0.
		return resource.GetGimmickResource( 0 );
	}

    protected override void Init(CharacterParameter chara)
    {
		base.Init(chara);

		// Cached after base.Init; it stays null if the component is absent.
		SmallMushroomScatter = GetComponent<Mushroom_SmallMushroomScatter>();
    }
}
