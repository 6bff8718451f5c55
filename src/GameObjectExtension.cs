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
}
