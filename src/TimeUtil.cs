/// <summary>
/// How long ago a server time (unix seconds) was, as the lists show it: minutes, hours, days,
/// weeks or months ago.
/// </summary>
public static class TimeUtil
{
	private const int Minute = 60;
	private const int Hour = 60 * Minute;
	private const int Day = 24 * Hour;
	private const int Week = 7 * Day;
	private const int Month = 30 * Day;

	public static string GetElapsedTimeText(int unixTime)
	{
		int elapsed = System.Math.Max(0, UnixTime.Now - unixTime);
		if (elapsed < Hour)
			return (elapsed / Minute) + GameString.GetString(Message.Common_msg.FRIEND_TIME_M);
		if (elapsed < Day)
			return (elapsed / Hour) + GameString.GetString(Message.Common_msg.FRIEND_TIME_H);
		if (elapsed < Week)
			return (elapsed / Day) + GameString.GetString(Message.Common_msg.FRIEND_TIME_D);
		if (elapsed < Month)
			return (elapsed / Week) + GameString.GetString(Message.Common_msg.FRIEND_TIME_W);
		return (elapsed / Month) + GameString.GetString(Message.Common_msg.FRIEND_TIME_C);
	}
}
