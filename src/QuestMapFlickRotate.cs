using UnityEngine;

/// <summary>
/// Turns the quest world globe by dragging, and lets it coast after a flick. Enable switches
/// input off while the map moves by itself; disabling the component stops it altogether.
/// </summary>
public class QuestMapFlickRotate : MonoBehaviour
{
	[SerializeField]
	private Transform m_Target;
	[SerializeField]
	private float m_DegreePerPixel = 0.2f;
	[SerializeField]
	private float m_Friction = 0.9f;

	public bool Enable = true;

	private float m_Velocity;

	/// <summary>
	/// A horizontal drag turns the globe around its y axis.
	/// </summary>
	public void Drag(Vector3 deltaPosition)
	{
		if (!Enable || !enabled)
			return;
		m_Velocity = deltaPosition.x * m_DegreePerPixel;
		m_Target.Rotate(0f, -m_Velocity, 0f, Space.Self);
	}

	void Update()
	{
		if (!Enable || Mathf.Abs(m_Velocity) < 0.01f)
			return;
		m_Velocity *= m_Friction;
		m_Target.Rotate(0f, -m_Velocity, 0f, Space.Self);
	}

	public void Stop()
	{
		m_Velocity = 0f;
	}
}
