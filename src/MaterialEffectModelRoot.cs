/*
 * Loads an item's material model under its MaterialModelLoader's transform and exposes the
 * rotation randomizer next to it. A null prefab adds nothing.
 */
using UnityEngine;

public class MaterialEffectModelRoot : MonoBehaviour
{
	[SerializeField, AutoSet(false)] 
	InitialRotationRandomizer m_InitialRotation;
	public InitialRotationRandomizer initialRotation { get { return m_InitialRotation; } }

	[SerializeField, AutoSet(false)]
	MaterialModelLoader m_ModelLoader;
	public MaterialModelLoader modelLoader { get { return m_ModelLoader; } }

	public void LoadModel(ItemModel item)
	{
		modelLoader.Load(item, MaterialModelLoader.LoadType.ItemMaterial, prefab => {
			if (prefab != null) {
				var go = Instantiate(prefab) as GameObject;
				// Setting the parent keeps the world pose, so position and scale are then reset to
				// sit exactly at the loader at unit size.
				go.transform.parent = modelLoader.transform;
				go.transform.localPosition = Vector3.zero;
				go.transform.localScale = Vector3.one;
			}
		});
	}
}
