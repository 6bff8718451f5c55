/*
 * Shows the gacha's remaining time by inserting the given end date text into a localized format
 * message.
 */
using UnityEngine;

/// <summary>
/// ガチャの残り時間表示
/// </summary>
public class GachaLeftTimeDisplay : MonoBehaviour
{
	[SerializeField] private TextMeshHelper textLeftTime;

	public void ShowLeftTime(string endDateText)
	{
		string message = string.Format (GameString.GetString (Message.Common_msg.GACHA_LEFT_TIME_NOTIFICATION), endDateText);
		textLeftTime.SetText(message);
	}
}
