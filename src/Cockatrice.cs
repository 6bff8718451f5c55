/*
 * Defines the cockatrice monster: its attack parameter indexes, its tuned attack values, its
 * petrify fan area and its restore handling. Init reparents the body collider and builds a hidden
 * fan area from the current angle and range values. The AI and states read the getters and call
 * ShowPetrifyArea, HidePetrifyArea and FindPetrifyTargets. IsPetrifyWait keeps the restorable
 * field and the animator flag in step. OnRestored uses that field to rebuild the petrify wait
 * pose, effect, area and state after a restore. Guard-type cockatrices also override skill resist
 * and the skill damage multiplier.
 */
using STATE = Logic_Character_State.STATE;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[RestorableClass]
public class Cockatrice : Monster, IRestorationHandler
{
	/// <summary>
	/// Indexes into Parameter.AttackPowers. The getters below read slots 5 to 10, the kick state
	/// reads KICK, and ElementRateIndex returns ELEMENT_RATE.
	/// </summary>
	public static class ATTACK_NUMBERS
	{
		public const int PECK = 0;
		public const int KICK = 1;
		public const int TAIL = 2;
		public const int PETRIFY = 3;
		public const int ELEMENT_RATE = 4;

		public const int TAIL_POISON_DAMAGE = 5;
		public const int TAIL_POISON_TURN = 6;
		public const int PETRIFY_AREA_RANGE = 7;
		public const int PETRIFY_AREA_ANGLE = 8;
		public const int PETRIFY_DAMAGE_SCALE = 9;
		public const int PETRIFY_TURN = 10;

		public const int SKILL_RESIST = 11;
		public const int BRAVE_SKILL_RATE = 12;
	}

	/// <summary>
	/// A separate numbering from ATTACK_NUMBERS (here KICK is 0 and PECK is 1), used as the attack
	/// type a move hands to its follow-up attack. Do not mix the two sets.
	/// </summary>
	public static class ATTACK_TYPE
	{
		public const int KICK = 0;
		public const int PECK = 1;
		public const int TAIL = 2;
	}

	const string BODY_COLLIDER_PATH = "BodyCollider";

	/// <summary>
	/// Saved under this key, so a restore brings back a pending petrify, which OnRestored then
	/// replays.
	/// </summary>
	[RestoreField("cockatrice_petrify_wait")]
	protected bool _isPetrifyWait = false;

	FanArea _petrifyFanArea;

	#region implemented abstract members of Restorable
	/// <summary>
	/// Maps the alias "Jaw" to its bone path. The Jaw property looks up this alias through GetBone.
	/// </summary>
	static Dictionary<string, string> BONE_NAMES_FOR_ALIASES = new Dictionary<string, string>()
	{
		{"Jaw", "Waist/Spine01/Neck01/Neck02/Head/Jaw"},
	};
	
	public override ICharacterAI AddAI ()
	{
		// An existing CockatriceAI is reused so a second call does not add a duplicate component.
		CockatriceAI Ai = GetComponent<CockatriceAI>();
		if(Ai != null) return Ai;
		return gameObject.AddComponent<CockatriceAI>();
	}

	protected override void Init(CharacterParameter parameter)
	{
		base.Init(parameter);
		// The body collider sub-model is moved under this object and its local transform reset so
		// it follows the body.
		var co = resource.GetSubModel(BODY_COLLIDER_PATH);
		co.transform.parent = transform;
		co.transform.ClearLocal();
		// Angle and radius are read from Parameter once, here, so the fan does not follow later
		// parameter changes.
		_CreatePetrifyFanArea();
	}

	public override string GetModelPath (CHARA_TYPE char_type)
	{
		switch(char_type)
		{
		case CHARA_TYPE.COCKATRICE:
			return "monster_Cockatrice";
		default:
			return  "monster_Cockatrice";
		}
	}

	protected override int ElementRateIndex
	{
		get { 
			return ATTACK_NUMBERS.ELEMENT_RATE;
		}
	}
	protected override Dictionary<string, string> BoneNamesForAliases {
		get {
			return BONE_NAMES_FOR_ALIASES;
		}
	}

	public void OnRestored ()
	{
		if(_isPetrifyWait)
		{
			Animation.Play("Petrify_Wait");
			// Assigning through the property pushes the restored value to the animator bool, which
			// the bare field does not do.
			IsPetrifyWait = _isPetrifyWait;
			Effect.BeginPetrifyWait();
			ShowPetrifyArea();
			
			var op = new CharacterStateOperation();
			op.State = STATE.COCKATRICE_PETRIFY_WAIT;
			Operator.ExecuteOperations(op);
		}
	}
	#endregion

	
	/// <summary>
	/// Each getter reads one AttackPowers slot. A missing slot gives 0 from ElementAtOrDefault, and
	/// any value of 0 or below falls back to the literal default.
	/// </summary>
	public float GetTailPoisonDamage(){
		return Parameter.AttackPowers.ElementAtOrDefault(ATTACK_NUMBERS.TAIL_POISON_DAMAGE) > 0 
			? Parameter.AttackPowers.ElementAtOrDefault(ATTACK_NUMBERS.TAIL_POISON_DAMAGE) 
				: 14f;
	}
	
	public int GetTailPoisonTurn(){
		return Parameter.AttackPowers.ElementAtOrDefault(ATTACK_NUMBERS.TAIL_POISON_TURN) > 0 
			? Parameter.AttackPowers.ElementAtOrDefault(ATTACK_NUMBERS.TAIL_POISON_TURN) 
				: 2;
	}
	
	/// <summary>
	/// The stored value is in tenths: 45 gives a range of 4.5. A missing or non-positive value
	/// gives 6.0.
	/// </summary>
	public float GetPetrifyAreaRange(){
		return Parameter.AttackPowers.ElementAtOrDefault(ATTACK_NUMBERS.PETRIFY_AREA_RANGE) > 0 
			? (float)Parameter.AttackPowers.ElementAtOrDefault(ATTACK_NUMBERS.PETRIFY_AREA_RANGE) / 10
				: 6.0f;
	}
	
	public float GetPetrifyAreaAngle(){
		return Parameter.AttackPowers.ElementAtOrDefault(ATTACK_NUMBERS.PETRIFY_AREA_ANGLE) > 0 
			? Parameter.AttackPowers.ElementAtOrDefault(ATTACK_NUMBERS.PETRIFY_AREA_ANGLE) 
				: 90f;
	}
	
	/// <summary>
	/// The stored value is a percentage: 150 gives a scale of 1.5. A missing or non-positive value
	/// gives 2.0.
	/// </summary>
	public float GetPetrifyDamageScale(){
		return Parameter.AttackPowers.ElementAtOrDefault(ATTACK_NUMBERS.PETRIFY_DAMAGE_SCALE) > 0 
			? (float)Parameter.AttackPowers.ElementAtOrDefault(ATTACK_NUMBERS.PETRIFY_DAMAGE_SCALE) / 100
				: 2.0f;
	}
	
	public int GetPetrifyTurn(){
		return Parameter.AttackPowers.ElementAtOrDefault(ATTACK_NUMBERS.PETRIFY_TURN) > 0 
			? Parameter.AttackPowers.ElementAtOrDefault(ATTACK_NUMBERS.PETRIFY_TURN)
				: 2;
	}

#region fields
	public new Logic_Cockatrice_Animation Animation
	{
		get
		{
			return (Logic_Cockatrice_Animation)base.Animation;
		}
	}

	public new Logic_Cockatrice_Effect Effect
	{
		get
		{
			return (Logic_Cockatrice_Effect)base.Effect;
		}
	}

	public new Logic_Cockatrice_Sound Sound
	{
		get
		{
			return (Logic_Cockatrice_Sound)base.Sound;
		}
	}


	public CockatriceSEParameter SEParam { get { return (CockatriceSEParameter)(monster_separameter); } }



	public EffectPlayer EffectPlayer
	{
		get { return ComponentCache.GetComponent<EffectPlayer>(); }
	}

	public Transform Jaw
	{
		get { return GetBone("Jaw"); }
	}

	public void ShowPetrifyArea()
	{
		_petrifyFanArea.Show();
	}

	public void HidePetrifyArea()
	{
		_petrifyFanArea.Hide();
	}


	/// <summary>
	/// Keeps only active characters on a different PlayerType from this cockatrice that intersect
	/// the fan, so allies are never petrified. The result can be empty.
	/// </summary>
	public CharacterBase[] FindPetrifyTargets()
	{
		var characters = AIUtil.StageObjectsIntersectsWith(_petrifyFanArea);

		return characters
			.OfType<CharacterBase>()
				.Where(c => c.gameObject.activeInHierarchy)
				.Where(c => c.PlayerType != PlayerType)
				.ToArray();
	}

	public bool IsPetrifyWait
	{
		get { return _isPetrifyWait; }
		// The animator flag is written before the field so the animation and the saved state never
		// disagree.
		set
		{ 
			Animation.CacheAnimator.SetBool(AnimatorHashes.GetHash("IsPetrifyWait"), value); 
			_isPetrifyWait = value;
		}
	}

	void _CreatePetrifyFanArea()
	{
		_petrifyFanArea = AIUtil.CreateFanArea(this);
		_petrifyFanArea.CentralAngle = GetPetrifyAreaAngle();
		_petrifyFanArea.Radius = GetPetrifyAreaRange();
		// Half-transparent red. The fan starts hidden until ShowPetrifyArea.
		_petrifyFanArea.Color = new Color(1f, 0f, 0f, 0.5f);
		_petrifyFanArea.Hide();
	}
    #endregion

    #region パラメータ補正
    // スキル抵抗
    public override int LinkSkillResist
    {
        get
        {
            // Only COCKATRICE_GUARDS read the BRAVE_SKILL_RATE slot. Other types keep the base
            // resist.
            if(CharacterType == CHARA_TYPE.COCKATRICE_GUARDS)
            {
                return GetParameter(ATTACK_NUMBERS.BRAVE_SKILL_RATE, 0);
            }

            return  base.LinkSkillResist;
        }
    }

    // スキル攻撃力倍率
    public override BattleCharacterStats GetStats()
    {
        BattleCharacterStats stats = base.GetStats();

        if(CharacterType == CHARA_TYPE.COCKATRICE_GUARDS)
        {
            // Converts a percentage to a multiplier: a parameter of 30 gives (100 - 30) / 100 =
            // 0.7.
            stats.SkillDmgMultiplier = (100 - GetParameter(ATTACK_NUMBERS.SKILL_RESIST, 99)) / 100f;
        }

        return stats;
    }
    #endregion パラメータ補正
}
