using System;

/// <summary>
/// Seconds since 1970-01-01 UTC, as the server counts time.
/// </summary>
public static class UnixTime
{
	public static int Now
	{
		get { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
	}
}
