/*
 * Holds a camera pose as a position, look-at target and up vector that Set or the properties
 * change; each Update copies the stored pose onto the transform through Reflect, so a change
 * appears only at the next Reflect.
 */
using UnityEngine;
public class CameraBase : MonoBehaviour
{
	public Vector3 DeltaPosition
	{
		get
		{
			return m_DeltaPosition;
		}
		set
		{
			m_DeltaPosition = value;
		}
	}

	public Vector3 Pos
	{
		get
		{
			return m_Pos;
		}
		set
		{
			m_Pos = value;
		}
	}

	public Vector3 LookAt
	{
		get
		{
			return m_Tar;
		}
		set
		{
			m_Tar = value;
		}
	}

	public Vector3 Up
	{
		get
		{
			return m_Up;
		}
		set
		{
			m_Up = value;
		}
	}

	public virtual void Update()
	{
		Reflect();
	}

	public void Reflect()
	{
		base.transform.position = m_Pos;
		base.transform.LookAt(m_Tar, m_Up);
	}

	public void Set(Vector3 pos, Vector3 tar, Vector3 up)
	{
		m_Pos = pos;
		m_Tar = tar;
		m_Up = up;
	}

	[SerializeField]
	private Vector3 m_DeltaPosition = new Vector3(0f, 5f, -10f);
	[SerializeField]
	protected Vector3 m_Pos;
	[SerializeField]
	protected Vector3 m_Tar = Vector3.forward;
	[SerializeField]
	protected Vector3 m_Up = Vector3.up;
}
