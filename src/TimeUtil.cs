/// <summary>
/// Texts of times as the screens show them.
/// </summary>
public static class TimeUtil
{
	/// <summary>
	/// How long ago a server time (unix seconds) was: "5 min ago", "3 hours ago", "2 days ago".
	/// </summary>
	public static string GetElapsedTimeText(int unixTime)
	{
		int seconds = UnixTime.Now - unixTime;
		if (seconds < 3600) return System.Math.Max(seconds / 60, 1) + " min ago";
		if (seconds < 86400) return seconds / 3600 + " hours ago";
		return seconds / 86400 + " days ago";
	}
}
