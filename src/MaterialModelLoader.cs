using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
#if UNITY_EDITOR
	using DMG_STRUCT_EDITOR;
#endif

public class MaterialModelLoader : MonoBehaviour
{
	public enum LoadType
	{
		ItemMaterial,
		Battle,
		LoginBonus,
	}


	public int materialId { get; private set; }

	ResourceHolder holder;

	public void Load(ItemModel item, LoadType type, Action<GameObject> oncomplete)
	{
		materialId = item.material;

		string prefabName;
		switch (type) {
			case LoadType.Battle:
				prefabName = "battle";
				break;
			case LoadType.LoginBonus:
				prefabName = "loginbonus";
				break;
			default:
				prefabName = Path.GetFileNameWithoutExtension(item.model);
				break;
		}

		var path = item.GetMaterialAssetBundleName();
		if (string.IsNullOrEmpty(path)) { return; }

		var loadCommands = new List<LoadCommand>();
		loadCommands.Add(new LoadCommand(path, item.modelVersion, false));

		Singleton<ResourceManager>.I.Load(loadCommands, dict =>
		{
			holder = null;

			ResourceHolder resourceHolder;
			if(dict.TryGetValue(path, out resourceHolder)) 
			{
				holder = resourceHolder;
			}

			if(holder != null && holder.Contains(prefabName))
			{
				var prefab = holder.LoadGameObject(prefabName);
				ReplaceShaderFromResources(prefab);

				oncomplete(prefab);
			} 
			else
			{
				holder = null;
				oncomplete(null);
			}
		}, null, null);
	}

	void ReplaceShaderFromResources(GameObject target) {
		if(target == null) { return; }
		Renderer[] renderers = target.GetComponentsInChildren<Renderer>(true);
		foreach(Renderer renderer in renderers) {
			ReplaceShader(renderer);
		}
	}

	void ReplaceShader(Renderer renderer) {
		if(renderer == null) {
			return;
		}
		Material[] materials = renderer.sharedMaterials;
		foreach( Material material in materials ) {
			if(material) {
				var shader = Shader.Find( material.shader.name );
				if(shader) {
					material.shader = shader;
				}
			}
		}
		
	}
}
