using UnityEngine;

/// <summary>
/// A snapshot of an object's parent and local transform, to put it back after it was moved
/// elsewhere for a while.
/// </summary>
public class TransformCache
{
	private Transform m_Parent;
	private Vector3 m_LocalPosition;
	private Quaternion m_LocalRotation;
	private Vector3 m_LocalScale;
	private int m_Layer;

	public TransformCache(GameObject obj)
	{
		Transform t = obj.transform;
		m_Parent = t.parent;
		m_LocalPosition = t.localPosition;
		m_LocalRotation = t.localRotation;
		m_LocalScale = t.localScale;
		m_Layer = obj.layer;
	}

	public void Restore(GameObject obj)
	{
		Transform t = obj.transform;
		t.parent = m_Parent;
		t.localPosition = m_LocalPosition;
		t.localRotation = m_LocalRotation;
		t.localScale = m_LocalScale;
		obj.SetLayer(m_Layer);
	}
}
