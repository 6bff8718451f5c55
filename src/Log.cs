/// <summary>
/// Log level numbers from notSet 0 to critical 50 in steps of ten.
/// </summary>
public static class LogLevel
{
	public const int notSet       = 0;
	public const int debug        = 10;
	public const int info         = 20;
	public const int warning      = 30;
	public const int error        = 40;
	public const int critical     = 50;
}

/// <summary>
/// The filter yields a bool and the formatter a string, per LogRecord.
/// </summary>
public delegate bool LogFilter (LogRecord record);
public delegate string LogFormatter (LogRecord record);
