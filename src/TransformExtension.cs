using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Helpers over transforms: reset to the parent's origin, set one coordinate, and collect
/// components through a hierarchy.
/// </summary>
public static class TransformExtension
{
	/// <summary>
	/// Local position and rotation to zero, local scale to one.
	/// </summary>
	public static void ClearLocal(this Transform transform)
	{
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		transform.localScale = Vector3.one;
	}

	public static void SetX(this Transform transform, float x)
	{
		Vector3 p = transform.position;
		p.x = x;
		transform.position = p;
	}

	public static void SetY(this Transform transform, float y)
	{
		Vector3 p = transform.position;
		p.y = y;
		transform.position = p;
	}

	public static void SetZ(this Transform transform, float z)
	{
		Vector3 p = transform.position;
		p.z = z;
		transform.position = p;
	}

	public static void SetLocalY(this Transform transform, float y)
	{
		Vector3 p = transform.localPosition;
		p.y = y;
		transform.localPosition = p;
	}

	/// <summary>
	/// The first transform of the name under this one, at any depth (breadth first), or null.
	/// </summary>
	public static Transform FindChildByName(this Transform transform, string name)
	{
		var queue = new Queue<Transform>();
		queue.Enqueue(transform);
		while (queue.Count > 0)
		{
			foreach (Transform child in queue.Dequeue())
			{
				if (child.name == name) return child;
				queue.Enqueue(child);
			}
		}
		return null;
	}

	/// <summary>
	/// The T components of the transform and of every transform under it, inactive ones too.
	/// </summary>
	public static List<T> GetAllComponents<T>(this Transform transform) where T : Component
	{
		return new List<T>(transform.GetComponentsInChildren<T>(true));
	}
}
