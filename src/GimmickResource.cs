/*
 * Describes one stage gimmick by id: a prefab loaded from Resources by path, and a model fetched
 * as an asset bundle. Prepare yields the coroutine that LoadResources starts over the single model
 * resource. GetModel then instantiates a copy of the loaded model.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GimmickResource : StageObjectResource
{
	[SerializeField, ObjectToPathAttribute("Assets/Brarovik/Resources/", new string[] { "prefab" })]
	private string prefabPath;
	[SerializeField]
	private AssetBundleResource modelResource;

	private GimmickResource()
	{
	}

	public override IEnumerable<Coroutine> Prepare()
	{
		yield return LoadResources();
	}

	protected override IEnumerable<DownloadableResource> DownloadableResources()
	{
		yield return modelResource;
	}

	public GameObject GetPrefab()
	{
		return Resources.Load(prefabPath) as GameObject;
	}

	public GameObject GetModel()
	{
		// Returns null when the model path is empty.
		if (!modelResource.isValid) return null;
		ResetShader((GameObject)modelResource.content.Resource);
		return (GameObject)Object.Instantiate(modelResource.content.Resource);
	}

	private void ResetShader(GameObject obj)
	{
		var renderers = obj.GetComponentsInChildren<Renderer>(true);
		foreach (var r in renderers)
		{
			foreach (var m in r.sharedMaterials)
			{
				// Looks up each material's shader again by its own name, so the material uses the
				// shader that Shader.Find returns. sharedMaterials belong to the loaded asset, so
				// every later copy sees the change.
				m.shader = Shader.Find(m.shader.name);
			}
		}
	}

	public override string ToString()
	{
		return string.Format("{0},{1},{2}", id, prefabPath, modelResource);
	}
}
