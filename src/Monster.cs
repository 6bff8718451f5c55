/*
 * Base class for monsters. Init puts the loaded model under the character's transform, looks every
 * material's shader up again by name, installs a copy of the animator controller from
 * ResourceHolders, attaches prefabs to bones, applies scale and builds resistances merged with the
 * battle's enemy offset. Subclasses supply model paths, bone tables and ElementRateIndex.
 * GetParameter and GetElementAttackPower read slots of Parameter.AttackPowers by index, with
 * defaults when the array is too short.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// モンスターのクラス。
/// </summary>
/// 
public abstract class Monster : CharacterBase
{
	
	/** 種類 */
	public enum MONSTER_TYPE {
		NORMAL,
		MINI,
	}

	public int VariationNo;

	// Cache information on bone names.
	private Dictionary<string, Transform> _cachedBones = new Dictionary<string, Transform>();

	[SerializeField]
	protected SEParameter monster_separameter;

	public SEParameter SEParam { get { return monster_separameter; } }

	[SerializeField]
	private MONSTER_TYPE monster_type;

	/// <summary>
	/// Keyed by resource path; Init indexes it with AnimatorControllerPath, so that entry must
	/// exist or the dictionary throws KeyNotFoundException.
	/// </summary>
	private Dictionary<string,ResourceHolder> resource_holders = new Dictionary<string, ResourceHolder>();

	public AttackAttributes[] attributes
	{
		get { return resource.baseAttackAttributes; }
	}

	public MONSTER_TYPE MonsterType
	{
		get { return monster_type; }
	}

	public override string DisplayName
	{
		get { return resource.name; }
	}

	public new MonsterParameter Parameter
	{
		get { return (MonsterParameter)base.Parameter; }
	}

	public new Logic_Monster_Status Status
	{
		get { return (Logic_Monster_Status)base.Status; }
	}

	public string CurrentModelPath { get { return GetModelPath(Parameter.CharaType); } }

	protected static int ASSET_LOAD_VERSION = 5;
	public virtual string AnimatorControllerPath { get { return null; } }

	public virtual string GetModelPath(CHARA_TYPE char_type) { return null; }
	/// <summary>
	/// Returns null unless the SE parameter is an AssetBundleSEParameter.
	/// </summary>
	public virtual string GetSEAssetBundlePath(CHARA_TYPE char_type)
	{
		var asset_bundle_param = monster_separameter as AssetBundleSEParameter;
		if (asset_bundle_param == null) return null;
		return asset_bundle_param.ASSETBUNDLE_URL;
	}
	public virtual IEnumerable<string> GetGimmickPaths(CHARA_TYPE char_type) { return null; }
	/// <summary>
	/// An iterator yielding at most one command, only when AnimatorControllerPath is non-empty;
	/// with the default null the sequence is empty.
	/// </summary>
	public virtual IEnumerable<LoadCommand> GetResourceLoadingCommands(MonsterParameter parameter)
	{
		if (!string.IsNullOrEmpty(AnimatorControllerPath))
		{
			yield return new LoadCommand(AnimatorControllerPath, ASSET_LOAD_VERSION, true);
		}
	}
	
	public override BattleCharacterStats GetStats()
	{
		var baseStats = base.GetStats();
		// Copies the integer slots into the stats as floats, slot by slot.
		baseStats.AttackPowers = Parameter.AttackPowers.Select(value => (float)value).ToArray();
		return baseStats;
	}

	protected override void Init(CharacterParameter param)
	{
		base.Init(param);
		
		var original_model = resource.GetModel();
		
		// The model's local transform is reset to identity so it sits at the character's origin at
		// unit scale.
		if (original_model != null)
		{
			Model = original_model.transform;
			Model.parent = CacheTrans; 
			
			Model.localPosition = Vector3.zero;
			Model.localRotation = Quaternion.identity;
			Model.localScale = Vector3.one;
			
			// Each shader is replaced by Shader.Find on its own name; the mesh renderer loop skips
			// null material slots.
			var skinned_renderers = Model.GetComponentsInChildren<SkinnedMeshRenderer>();
			foreach (var renderer in skinned_renderers)
				for (int i = 0; i < renderer.sharedMaterials.Count(); ++i)
					renderer.sharedMaterials[i].shader = Shader.Find(renderer.sharedMaterials[i].shader.name);
			
			var mesh_renderers = Model.GetComponentsInChildren<MeshRenderer>();
			foreach (var renderer in mesh_renderers)
				foreach (var material in renderer.sharedMaterials)
					if (material != null)
						material.shader = Shader.Find(material.shader.name);
		}
		
		if (Model && AnimatorControllerPath != null)
		{
			var animator = Model.GetComponent<Animator>();
			// Instantiate gives each monster its own copy of the controller rather than sharing
			// the stored asset.
			animator.runtimeAnimatorController = (RuntimeAnimatorController)Instantiate(ResourceHolders[AnimatorControllerPath].Resource);
			animator.applyRootMotion = false;
		}
		
		if (Model && PrefabPathsForBoneNames != null)
		{
			foreach (var entry in PrefabPathsForBoneNames)
			{
				var boneName = entry.Key;
				var resourcePath = entry.Value;

				// The bone table's sub-model is tried first, then Resources.Load; a prefab whose
				// bone is not found stays unparented.
				var prefabInstance = resource.GetSubModel(resourcePath);
				if(prefabInstance == null)
					prefabInstance = (GameObject)Instantiate(Resources.Load(resourcePath, typeof(UnityEngine.GameObject)));

				if (prefabInstance != null)
				{
					var prefabTransform = prefabInstance.transform;
					var bone            = GetBone(boneName);

					if (bone)
					{
						prefabTransform.parent = bone;
						prefabTransform.ClearLocal();
					}
				}
				else
				{
					Debug.LogWarning("Failed Load Prefab. path:" + resourcePath);
				}
			}
		}
		
		SetScale(resource.scale);

		{
			var resistances = resource.GetResistParameter();
			// A fresh resistance object is made on each Init; resource resistances are set when
			// present, and the enemy offset is merged in either way.
			AttackResistPatam = ScriptableObject.CreateInstance<ResistAttributesParameter>();
			if(resistances != null)
			{
				AttackResistPatam.SetResistance(resistances.GetResistances());
			}
			AttackResistPatam.MergeResistances(Singleton<BattleManager>.I.EnemyOffsetResistance);
		}
	}

	protected virtual Dictionary<string, string> BoneNamesForAliases
	{
		get { return null; }
	}

	protected virtual IEnumerable<KeyValuePair<string, string>> PrefabPathsForBoneNames
	{
		get { return null; }
	}

	/// <summary>
	/// Returns null when there is no model, otherwise a cached or newly found bone; aliases are
	/// resolved before the search, found bones are stored under the resolved name, and a miss logs
	/// an error and returns null.
	/// </summary>
	protected Transform GetBone(string boneName)
	{
		if (Model == null) {
			return null;
		}
		
		if (_cachedBones.ContainsKey(boneName))
			return _cachedBones[boneName];
		
		if (BoneNamesForAliases != null && BoneNamesForAliases.ContainsKey(boneName))
			boneName = BoneNamesForAliases[boneName];

		var bone = Model.Find(boneName);

		if (bone)
		{
			_cachedBones[boneName] = bone;
			return bone;
		}
		
		Debug.LogError(string.Format("Bone `{0}' not found.", boneName), this);
		return null;
	}
	
	protected virtual void SetScale(float scale)
	{
		// Scale is applied uniformly on all three axes.
		CacheTrans.localScale = Vector3.one * scale;
	}

	public	Dictionary<string,ResourceHolder>	ResourceHolders
	{
		get { return resource_holders; }
		set	{ resource_holders = value; }
	}

	/// <summary>
	/// Plays the base effect once per entry, in order.
	/// </summary>
	public new void PlayAttrEffect(IEnumerable<AttackInfo> attackInfos, CharacterBase target)
	{
		foreach (var attackInfo in attackInfos)
		{
			base.PlayAttrEffect(attackInfo, target);
		}
	}

	protected virtual int ElementRateIndex
	{
		get { return -1; }
	}

	public int GetElementAttackPower(int attackNumber)
	{
		// -1 means the subclass has not chosen an element-rate slot, so 0 is returned after
		// logging.
		if (ElementRateIndex == -1)
		{
			Debug.LogError("Not Defined ElementRateIndex");
			return 0;
		}

		// Missing slots read as 0. With rate 50 and attack 125 the result is
		// Mathf.RoundToInt(62.5), which rounds to even and gives 62.
		var elementRate = Parameter.AttackPowers.ElementAtOrDefault(ElementRateIndex) / 100f;
		var attack = Mathf.RoundToInt(Parameter.AttackPowers.ElementAtOrDefault(attackNumber) * elementRate);
		
		return attack;
	}

	/// <summary>
	/// Returns defaultValue instead of scaling when attackNumber is past the array's end.
	/// </summary>
	public int GetElementAttackPower(int attackNumber, int defaultValue)
	{
		if (Parameter.AttackPowers.Length > attackNumber)
		{
			return GetElementAttackPower(attackNumber);
		}
		return defaultValue;
	}

	/// <summary>
	/// Returns the slot when the index is in range, otherwise defaultValue.
	/// </summary>
	public int GetParameter(int number, int defaultValue=0)
	{
		if (Parameter.AttackPowers.Length > number)
		{
			return Parameter.AttackPowers.ElementAtOrDefault(number);
		}
		return defaultValue;
	}
}
