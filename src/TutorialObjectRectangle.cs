using UnityEngine;

/// <summary>
/// The area a UI tutorial frames on its object, when the object has no sprite or collider of
/// the right size: the size and the offset from the object's position.
/// </summary>
public class TutorialObjectRectangle : MonoBehaviour
{
	public Vector2 size = new Vector2(100f, 100f);

	[SerializeField]
	private Vector3 m_Offset = Vector3.back * 5f;

	public Vector3 Offset
	{
		get { return m_Offset; }
	}
}
