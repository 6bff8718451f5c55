using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// What a character kind is made of: its prefab and downloadable model, the sub models, effects
/// and thumbnail, its resistances and the characters and gimmicks it brings along.
/// </summary>
[System.Serializable]
public class CharacterResource : StageObjectResource
{
	[SerializeField]
	private string prefabPath;
	[SerializeField]
	private int variation;
	[SerializeField]
	private string thumbnailPath;
	[SerializeField]
	private AssetBundleResource modelResource;
	[SerializeField]
	private AssetBundleResource effectResource;
	[SerializeField]
	private string[] subModelNames = new string[0];
	[SerializeField]
	private AssetBundleResource[] subModelResources = new AssetBundleResource[0];
	[SerializeField]
	private ResistAttributesParameter resistParameter;
	[SerializeField]
	private int[] dependentCharacterIds = new int[0];
	[SerializeField]
	private int[] gimmickIds = new int[0];

	public string name;
	public CharacterType characterType;
	public float scale = 1f;
	public AttackAttributes[] baseAttackAttributes = new AttackAttributes[0];

	public int Variation { get { return variation; } }

	public override IEnumerable<Coroutine> Prepare()
	{
		yield return LoadResources();
		// The characters and gimmicks it brings along are loaded with it.
		foreach (int id in dependentCharacterIds)
			foreach (var load in StageObjectResourceProvider.GetCharacterResource(id).Prepare()) yield return load;
		foreach (int id in gimmickIds)
			foreach (var load in StageObjectResourceProvider.GetGimmickResource(id).Prepare()) yield return load;
	}

	protected override IEnumerable<DownloadableResource> DownloadableResources()
	{
		yield return modelResource;
		yield return effectResource;
		foreach (var r in subModelResources) yield return r;
	}

	public GameObject GetPrefab()
	{
		return Resources.Load(prefabPath) as GameObject;
	}

	public T GetPrefab<T>() where T : Component
	{
		return Resources.Load(prefabPath, typeof(T)) as T;
	}

	/// <summary>A new instance of the downloaded model, or null when there is none.</summary>
	public GameObject GetModel()
	{
		return Instantiate(modelResource);
	}

	/// <summary>A new instance of the named sub model, or null when there is none.</summary>
	public GameObject GetSubModel(string subModelName)
	{
		return Instantiate(SubModel(subModelName));
	}

	/// <summary>The named sub model itself (not an instance), to be instantiated later.</summary>
	public GameObject LoadSubModel(string subModelName)
	{
		var r = SubModel(subModelName);
		return r != null && r.content != null ? r.content.Resource as GameObject : null;
	}

	public AssetMap GetEffect()
	{
		return effectResource != null && effectResource.content != null ? effectResource.content.Resource as AssetMap : null;
	}

	public Texture2D GetThumbnail()
	{
		return Resources.Load(thumbnailPath, typeof(Texture2D)) as Texture2D;
	}

	public ResistAttributesParameter GetResistParameter()
	{
		return resistParameter;
	}

	public int[] DependentCharacterIds { get { return dependentCharacterIds; } }

	public CharacterResource GetDependentCharactersResource(int index)
	{
		return StageObjectResourceProvider.GetCharacterResource(dependentCharacterIds[index]);
	}

	public GimmickResource GetGimmickResource(int index)
	{
		return StageObjectResourceProvider.GetGimmickResource(gimmickIds[index]);
	}

	private AssetBundleResource SubModel(string subModelName)
	{
		int i = System.Array.IndexOf(subModelNames, subModelName);
		return i >= 0 && i < subModelResources.Length ? subModelResources[i] : null;
	}

	private static GameObject Instantiate(AssetBundleResource r)
	{
		if (r == null || !r.isValid || r.content == null || r.content.Resource == null) return null;
		return (GameObject)Object.Instantiate(r.content.Resource);
	}
}
