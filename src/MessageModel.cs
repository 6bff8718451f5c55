/*
 * Describes one message with its sender, body, display state and timestamps, and formats elapsed
 * time and checks the sender.
 */
using System;

[Serializable]
public class MessageModel
{
    public int id;
    public int fromUserId;
    public string fromUserName;
    public string body;
    public int showStatus;
    public int createdAt;
    public int showAt;
    public int presentId;
    public int protect;
    public bool withPresent;
	
	// マイページの時に手動計算
    public DateTime createdAtDateTime;
	public DateTime showAtDateTime;

    public string GetElapsedTimeText()
    {
        // Elapsed text is based on createdAt, not showAt.
        return TimeUtil.GetElapsedTimeText(createdAt);
    }

    public bool IsMyMessage(int myUserid)
    {
        return myUserid == fromUserId;
    }
}
