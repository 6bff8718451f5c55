using UnityEngine;

/// <summary>
/// Helpers over game objects.
/// </summary>
public static class GameObjectExtension
{
	/// <summary>
	/// The object and all its children, at any depth, go on the layer.
	/// </summary>
	public static void SetLayer(this GameObject gameObject, int layer)
	{
		gameObject.layer = layer;
		foreach (Transform child in gameObject.transform)
			child.gameObject.SetLayer(layer);
	}

	public static void SetLayer(this GameObject gameObject, LayerMaskDef layer)
	{
		gameObject.SetLayer((int)layer);
	}

	/// <summary>
	/// The layer by its name in LayerMaskDef, else by the engine's layer names.
	/// </summary>
	public static void SetLayer(this GameObject gameObject, string layerName)
	{
		LayerMaskDef layer;
		gameObject.SetLayer(System.Enum.TryParse(layerName, out layer) ? (int)layer : LayerMask.NameToLayer(layerName));
	}

	/// <summary>
	/// Each particle system under the object sizes its particles by the average x and y scale it
	/// is shown at, as CharacterGenerator.ResizeEffect does for a character's effects.
	/// </summary>
	public static void ResizeParticleSize(this GameObject gameObject)
	{
		foreach (ParticleSystem particle in gameObject.GetComponentsInChildren<ParticleSystem>(true))
		{
			Vector3 scale = particle.transform.lossyScale;
			particle.startSize *= (scale.x + scale.y) / 2;
		}
	}
}
