/*
 * Singleton camera component holding a serialized offset; GetSnapShot only assigns the camera's
 * culling mask.
 */
using UnityEngine;
public class ThumbnailCamera : Singleton<ThumbnailCamera>
{
	[SerializeField]
	public Vector3 Offset
	{
		get
		{
			return m_Offset;
		}
		set
		{
			m_Offset = value;
		}
	}

	protected override void Initialize()
	{
	}

	public void GetSnapShot(Transform target, int Size, Vector3 offset, LayerMask layer)
	{
		camera.cullingMask = 11;
	}

	[SerializeField]
	protected Vector3 m_Offset;
}
