using UnityEngine;

/// <summary>
/// The caption over the quest map that names the open dungeon.
/// </summary>
public class QuestCaption : MonoBehaviour
{
	[SerializeField]
	private TextMesh m_Text;

	public TextMesh Text
	{
		get { return m_Text; }
	}

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}
}
