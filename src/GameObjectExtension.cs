using UnityEngine;

/// <summary>
/// Helpers over game objects.
/// </summary>
public static class GameObjectExtension
{
	/// <summary>
	/// The object and all its children, at any depth, go on the layer; with includeInactive false,
	/// inactive children (and theirs) keep their own.
	/// </summary>
	public static void SetLayer(this GameObject gameObject, int layer, bool includeInactive = true)
	{
		gameObject.layer = layer;
		foreach (Transform child in gameObject.transform)
			if (includeInactive || child.gameObject.activeSelf)
				child.gameObject.SetLayer(layer, includeInactive);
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
	/// Particles don't follow the transform's scale, so each system's start size is multiplied by
	/// the scale its object is drawn at.
	/// </summary>
	public static void ResizeParticleSize(this GameObject gameObject)
	{
		foreach (ParticleSystem particle in gameObject.GetComponentsInChildren<ParticleSystem>(true))
			particle.startSize *= particle.transform.lossyScale.x;
	}
}
