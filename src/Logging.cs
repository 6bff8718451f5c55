using System.Collections.Generic;

/// <summary>
/// Hands out the loggers by dotted name ("root.battlemanager"); each name's logger is made once
/// and its parent is the logger of the name without its last part.
/// </summary>
public static class Logging
{
    private static readonly Dictionary<string, Logger> _loggers = new Dictionary<string, Logger>();

    public static Logger GetLogger(string name)
    {
        Logger logger;
        if (_loggers.TryGetValue(name, out logger)) return logger;
        int dot = name.LastIndexOf('.');
        logger = new Logger(name, dot < 0 ? null : GetLogger(name.Substring(0, dot)));
        _loggers[name] = logger;
        return logger;
    }

    public static void LogDebug(string format, params object[] args)
    {
        GetLogger("root").LogDebug(format, args);
    }
}
