using UnityEngine;

/// <summary>
/// The remaining time of one player's sling skill, shown on that player's status ring.
/// </summary>
public class SingleSlingUI : MonoBehaviour
{
	public TextMesh Text;

	public void SetRemainingTime(Logic_Player_Status status)
	{
		// Floored to tenths, e.g. 5.29 s shows as 5.2.
		Text.text = (Mathf.Floor(status.SkillTime * 10f) / 10f).ToString("0.0");
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
