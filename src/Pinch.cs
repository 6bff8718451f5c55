using UnityEngine;

/// <summary>
/// Two-finger pinch zoom of the camera it sits on; Enable switches it off on pages where a drag
/// means something else.
/// </summary>
public class Pinch : MonoBehaviour
{
	[SerializeField]
	private float m_MinDistance = -100f;
	[SerializeField]
	private float m_MaxDistance = 100f;
	[SerializeField]
	private float m_Speed = 0.5f;

	public bool Enable = true;

	private float m_PrevLength = -1f;
	private float m_Distance;

	void Update()
	{
		if (!Enable || Input.touchCount < 2) {
			m_PrevLength = -1f;
			return;
		}
		float length = (Input.GetTouch(0).position - Input.GetTouch(1).position).magnitude;
		if (0f <= m_PrevLength) {
			float next = Mathf.Clamp(m_Distance + (length - m_PrevLength) * m_Speed, m_MinDistance, m_MaxDistance);
			transform.localPosition += Vector3.forward * (next - m_Distance);
			m_Distance = next;
		}
		m_PrevLength = length;
	}
}
