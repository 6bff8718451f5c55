using UnityEngine;

/// <summary>
/// Finds UI parts by name in a hierarchy.
/// </summary>
public static class UITransformHelper
{
	/// <summary>
	/// The T component of the first object of that name under root (root itself included, depth
	/// first, inactive objects too), or null.
	/// </summary>
	public static T FindRecursively<T>(this Transform root, string name) where T : Component
	{
		if (root.name == name) {
			T found = root.GetComponent<T>();
			if (found != null)
				return found;
		}
		foreach (Transform child in root) {
			T found = child.FindRecursively<T>(name);
			if (found != null)
				return found;
		}
		return null;
	}
}
