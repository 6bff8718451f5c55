/*
 * Turns the object each frame to face the Lookat point with UpVector as up. Awake caches its
 * transform and the first child camera, and both can be replaced through the properties.
 */
using UnityEngine;

public class SkillCamera : MonoBehaviour
{
	private Vector3 m_UpVector = Vector3.up;

	private Vector3 m_Lookat;

	private Transform m_CacheTrans;

	private Camera m_CacheCamera;

	public Vector3 UpVector
	{
		get { return m_UpVector; }
		set { m_UpVector = value; }
	}

	public Vector3 Lookat
	{
		get { return m_Lookat; }
		set { m_Lookat = value; }
	}

	public Transform CacheTrans
	{
		get { return m_CacheTrans; }
		set { m_CacheTrans = value; }
	}

	public Camera CacheCamera
	{
		get { return m_CacheCamera; }
		set { m_CacheCamera = value; }
	}

	private void Awake()
	{
		m_CacheTrans = transform;
		m_CacheCamera = GetComponentInChildren<Camera>();
	}

	/// <summary>
	/// LateUpdate runs after every Update, so a Lookat set this frame is used at once.
	/// </summary>
	private void LateUpdate()
	{
		Vector3 dir = m_Lookat - m_CacheTrans.position;
		// Skips turning when the object sits exactly on the target, because a zero direction gives
		// no usable rotation.
		if (dir != Vector3.zero)
		{
			dir.Normalize();

			var rot = Quaternion.LookRotation(dir, m_UpVector);
			m_CacheTrans.rotation = rot;
		}
	}
}
