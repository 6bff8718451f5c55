/*
 * Chat bubble that sizes itself to its message: a fixed width of 350 and a height equal to the
 * wrapped text height rounded up, plus 73. The background for the user's own message or the
 * friend's message is stretched to match. For example, text 40.2 tall gives a height of 41 + 73 =
 * 114.
 */
using UnityEngine;

public class ListItemMessageBalloon : ListItemContainer
{
	[SerializeField]
	private TextMesh textUserName;
	[SerializeField]
	private AutoNewLineTextMesh textMessage;
	[SerializeField]
	private TextMesh textElapsedTime;
	[SerializeField]
	private exSpriteBorder backgroundMy;
	[SerializeField]
	private exSpriteBorder backgroundFriend;
	[SerializeField]
	private ToggleTransformTweener locator;
	
	public void SetMessageInfo(MessageModel messageModel, bool isMy)
	{
		textUserName.text = messageModel.fromUserName;
		textMessage.text = messageModel.body;
		textElapsedTime.text = messageModel.GetElapsedTimeText();

		backgroundMy.gameObject.SetActive(isMy);
		backgroundFriend.gameObject.SetActive(!isMy);


		// Switches the locator's transform to the "My" or "Friend" setting so the bubble sits on
		// the matching side.
		locator.Set((!isMy ? "Friend" : "My"));
		width = 350;
		height = Mathf.CeilToInt(textMessage.height) + 73;

		if (isMy)
		{
			// The background's height is divided by its scale, so that after scaling it matches
			// the item height.
			backgroundMy.height = height / backgroundMy.scale.y;
			backgroundMy.Commit();
		}
		else
		{
			backgroundFriend.height = height / backgroundMy.scale.y;
			backgroundFriend.Commit();
		}
	}
}
