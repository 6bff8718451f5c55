/*
 * Instantiates a collision prefab as a child of a given object with zero local position and
 * identity rotation, and defines a serializable record of a sphere collider's radius and forward
 * and right offsets.
 */
using System;
using UnityEngine;
public static class CollisionUtil
{
	public static GameObject AddChild(GameObject parent, GameObject collision_prefab)
	{
		// Returns null instead of throwing when either argument or the clone is missing, so
		// callers must check the result.
		if (parent == null || collision_prefab == null) {
			return null;
		}
		GameObject child = (GameObject)UnityEngine.Object.Instantiate(collision_prefab);
		if (child == null) {
			return null;
		}
		child.transform.parent = parent.transform;
		child.transform.localPosition = Vector3.zero;
		child.transform.localRotation = Quaternion.identity;
		return child;
	}

	[Serializable]
	public class CollisionInfomation
	{
		public float Radius
		{
			get
			{
				return m_Radius;
			}
			set
			{
				m_Radius = value;
			}
		}

		public float Foward
		{
			get
			{
				return m_Forward;
			}
			set
			{
				m_Forward = value;
			}
		}

		public float Right
		{
			get
			{
				return m_Right;
			}
			set
			{
				m_Right = value;
			}
		}

		public SphereCollider Collider
		{
			get
			{
				return m_Collider;
			}
			set
			{
				m_Collider = value;
			}
		}

		[SerializeField]
		private float m_Radius = 1f;
		[SerializeField]
		private float m_Forward;
		[SerializeField]
		private float m_Right;
		private SphereCollider m_Collider;
	}
}
