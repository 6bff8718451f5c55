/*
 * Builds a human-shaped monster whose look, animation and weapon come from resource paths in its
 * enemy parameters. Init loads the body, head and weapon, generates the model, and picks an
 * animator controller by weapon type. It then mounts the weapon on the right-hand null and only
 * afterwards runs the base initialisation. Bone-alias and collider-prefab tables reach the base
 * class through overridden properties. AddAI supplies a HumanAI component, and GroupId names the
 * enemy's group from its variation number and first attack attribute.
 */
using System.Collections.Generic;
using UnityEngine;
using SRPG;


public class HumanEnemy : Monster
{
	private const string WEAPON_R_NULL_NAME = "Wep_null_R";

	//攻撃番号定数
	public static class ATTACK_NUMBERS
	{
		public const int NORMAL_ATTACK = 0;
	}
	
	/// <summary>
	/// Indexed during Init by WeaponParameter.GetWeaponType of the weapon path, so every weapon
	/// type value in use must be a valid index into this array.
	/// </summary>
	[SerializeField]
	private RuntimeAnimatorController[] m_WeaponAnimatorController = new RuntimeAnimatorController[5];
	public RuntimeAnimatorController[] WeaponAnimationController { get { return m_WeaponAnimatorController; } }

	/// <summary>
	/// Both re-typed properties cast the base value, so a base parameter or effect of another type
	/// throws InvalidCastException on access.
	/// </summary>
	public new EnemyParameter Parameter { get { return (EnemyParameter)base.Parameter; } }
	public new Logic_Human_Effect Effect { get { return (Logic_Human_Effect)base.Effect; } }
	
	public Sling Sling
	{
		get { return ComponentCache.GetComponent<Sling>(true); }
	}

	public WeaponControl WeaponControl
	{
		get { return ComponentCache.GetComponent<WeaponControl>(true); }
	}


	/// <summary>
	/// Maps each alias to its transform path under the generated skeleton.
	/// </summary>
	private static Dictionary<string, string> BONE_NAMES_FOR_ALIASES = new Dictionary<string, string>
	{
		{ "hip", "chr_null/Hips/Hips_root/Back_bone" },
		{ "bust", "chr_null/Hips/Spine/Spine1" },
		{ "head", "chr_null/Hips/Spine/Spine1/Spine2/Head" },
		{ "left_upper_arm", "chr_null/Hips/Spine/Spine1/Spine2/LeftArm" },
		{ "right_upper_arm", "chr_null/Hips/Spine/Spine1/Spine2/RightArm" },
		{ "left_forearm", "chr_null/Hips/Spine/Spine1/Spine2/LeftArm/LeftForeArm" },
		{ "right_forearm", "chr_null/Hips/Spine/Spine1/Spine2/RightArm/RightForeArm" },
		{ "left_thigh", "chr_null/Hips/Hips_root/LeftUpLeg" },
		{ "right_thigh", "chr_null/Hips/Hips_root/RightUpLeg" },
		{ "left_shank", "chr_null/Hips/Hips_root/LeftUpLeg/LeftLeg" },
		{ "right_shank", "chr_null/Hips/Hips_root/RightUpLeg/RightLeg" },
	};

	/// <summary>
	/// Pairs aliases with collider prefab paths; every alias in the table above except head has an
	/// entry here.
	/// </summary>
	private static List<KeyValuePair<string, string>> PREFAB_PATHS_FOR_BONE_NAMES = new List<KeyValuePair<string, string>>
	{
		new KeyValuePair<string, string>("hip", "Model/Monster/Human/HumanHipCollider"),
		new KeyValuePair<string, string>("bust", "Model/Monster/Human/HumanBustCollider"),
		new KeyValuePair<string, string>("left_upper_arm", "Model/Monster/Human/HumanLeftUpperArmCollider"),
		new KeyValuePair<string, string>("right_upper_arm", "Model/Monster/Human/HumanRightUpperArmCollider"),
		new KeyValuePair<string, string>("left_forearm", "Model/Monster/Human/HumanLeftForearmCollider"),
		new KeyValuePair<string, string>("right_forearm", "Model/Monster/Human/HumanRightForearmCollider"),
		new KeyValuePair<string, string>("left_thigh", "Model/Monster/Human/HumanLeftThighCollider"),
		new KeyValuePair<string, string>("right_thigh", "Model/Monster/Human/HumanRightThighCollider"),
		new KeyValuePair<string, string>("left_shank", "Model/Monster/Human/HumanLeftShankCollider"),
		new KeyValuePair<string, string>("right_shank", "Model/Monster/Human/HumanRightShankCollider"),
	};

	protected override Dictionary<string,string> BoneNamesForAliases
	{
		get { return BONE_NAMES_FOR_ALIASES; }
	}

	protected override IEnumerable<KeyValuePair<string, string>> PrefabPathsForBoneNames
	{
		get { return PREFAB_PATHS_FOR_BONE_NAMES; }
	}

	//-------------------------------
	protected override void Init(CharacterParameter param)
	{
		Object body 	= Singleton<ResourceManager>.I.GetResource(Parameter.BodyPath).Resource;
		Object head 	= Singleton<ResourceManager>.I.GetResource(Parameter.HeadPath).Resource;
		Object weapon 	= Singleton<ResourceManager>.I.GetResource(Parameter.WeaponPath).Resource;
		
		//みため生成
		CharacterGenerator	generate = GetComponent<CharacterGenerator>();
		generate.Generate(body, head, weapon, true);
		// Model has to be set here because the weapon mounting below searches it for the
		// right-hand null.
		Model = generate.SkeletonClone.transform;

		//アニメーター、武器アニメーター設定
		Animator babyAnimator = GetComponentInChildren<Animator>();
		babyAnimator.runtimeAnimatorController = m_WeaponAnimatorController[WeaponParameter.GetWeaponType(Parameter.WeaponPath)];
		
		babyAnimator.applyRootMotion = false;

		Transform buki_Mother = Model.FindChildByName(WEAPON_R_NULL_NAME);
		WeaponControl.CreateWeapon(Parameter.WeaponPath, buki_Mother);
		WeaponControl.Parameter = new WeaponParameter(Parameter.WeaponPath);

		//ベースの初期化
		base.Init(param);
	}

	public override ICharacterAI AddAI()
	{
		HumanAI ai = GetComponent<HumanAI>();
		if (ai != null) return ai; //すでに追加されているものがあったらそれ返せ

		// Together with the check above, repeated calls return the existing HumanAI instead of
		// adding another.
		return gameObject.AddComponent<HumanAI>();
	}

	public float AttributeAttackPower
	{
		// Scales the first attack power by 1.3, e.g. 100 gives 130.
		get { return GetStats().AttackPowers[0] * 1.3f; }
	}

	private int ShadowTypeNo
	{
		// Keeps the remainder after dividing by 1000, e.g. 2015 gives 15; a negative VariationNo
		// leaves a negative remainder and so falls in the first band below.
		get { return VariationNo % 1000; }
	}

	private string AttributeName
	{
		// Empty when the first attribute is physical, so only a non-physical attribute prefixes
		// the group name.
		get { return DamageUtils.IsPhysicalAttack(attributes[0]) ? string.Empty : attributes[0].ToString(); }
	}

	public override string GroupId
	{
		get {
			// Bands are 9 and below for Shadow, 10 to 20 for Bandit, 21 to 26 for Thief, and above
			// 26 for UnknownHuman; e.g. variation 2015 with a physical first attribute gives
			// "Bandit".
			if (ShadowTypeNo <= 9)
			{
				return AttributeName + "Shadow";
			}
			else if (ShadowTypeNo <= 20)
			{
				return AttributeName + "Bandit";
			}
			else if (ShadowTypeNo <= 26)
			{
				return AttributeName + "Thief";
			}
			else
			{
				return AttributeName + "UnknownHuman";
			}
		}
	}
}
