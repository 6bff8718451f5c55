/// <summary>
/// One log entry, as handed to a LogFilter or LogFormatter.
/// </summary>
public class LogRecord
{
}
