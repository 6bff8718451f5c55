/// <summary>
/// Receives the messages of a Logger it is added to, and of the loggers under it.
/// </summary>
public abstract class LogHandler
{
    public enum Level
    {
        Debug,
        Warning,
        Error,
    }

    public abstract void Write(Logger logger, Level level, string message);
}
