using UnityEngine;

/// <summary>
/// The bouncing arrow a battle tutorial step puts next to the object the player should touch;
/// the object's TutorialObject says from which side it points.
/// </summary>
public class InstructionArrow : MonoBehaviour
{
	public enum ArrowType
	{
		Top,
		Bottom,
		Left,
		Right,
	}

	private const string ArrowPrefabPath = "Prefabs/UI/Tutorial/InstructionArrow";
	private const float Amplitude = 10f;
	private const float Speed = 6f;

	private GameObject m_Arrow;
	private Vector3 m_Direction;
	private Vector3 m_BasePosition;

	/// <summary>
	/// Places the arrow just outside the target sprite on the given side, pointing at it.
	/// </summary>
	public void Initialize(exSprite target, ArrowType type)
	{
		if (m_Arrow == null) {
			m_Arrow = Instantiate(Resources.Load(ArrowPrefabPath)) as GameObject;
			m_Arrow.transform.parent = transform;
		}
		float halfWidth = target != null ? target.width / 2f : 0f;
		float halfHeight = target != null ? target.height / 2f : 0f;
		switch (type) {
		case ArrowType.Top: m_Direction = Vector3.up; break;
		case ArrowType.Bottom: m_Direction = Vector3.down; break;
		case ArrowType.Left: m_Direction = Vector3.left; break;
		default: m_Direction = Vector3.right; break;
		}
		m_BasePosition = new Vector3(m_Direction.x * halfWidth, m_Direction.y * halfHeight, -1f);
		m_Arrow.transform.localPosition = m_BasePosition;
		m_Arrow.transform.localRotation = Quaternion.FromToRotation(Vector3.down, -m_Direction);
		m_Arrow.layer = gameObject.layer;
	}

	void Update()
	{
		if (m_Arrow != null)
			m_Arrow.transform.localPosition = m_BasePosition + m_Direction * Amplitude * Mathf.Abs(Mathf.Sin(Time.time * Speed));
	}

	void OnDestroy()
	{
		if (m_Arrow != null)
			Destroy(m_Arrow);
	}
}
