using System.Collections.Generic;

/// <summary>
/// A named logger; names are dotted paths under "root". A message goes to the handlers of this
/// logger and of every parent; with no handler on the way it goes to the engine's Debug log.
/// </summary>
public class Logger
{
    private readonly List<LogHandler> _handlers = new List<LogHandler>();

    public Logger(string name, Logger parent)
    {
        Name = name;
        Parent = parent;
    }

    public string Name { get; private set; }

    public Logger Parent { get; private set; }

    public void AddHandler(LogHandler handler)
    {
        _handlers.Add(handler);
    }

    public void RemoveHandler(LogHandler handler)
    {
        _handlers.Remove(handler);
    }

    public void LogDebug(string format, params object[] args)
    {
        Log(LogHandler.Level.Debug, format, args);
    }

    public void LogWarning(string format, params object[] args)
    {
        Log(LogHandler.Level.Warning, format, args);
    }

    public void LogError(string format, params object[] args)
    {
        Log(LogHandler.Level.Error, format, args);
    }

    private void Log(LogHandler.Level level, string format, object[] args)
    {
        string message = args == null || args.Length == 0 ? format : string.Format(format, args);
        bool handled = false;
        for (Logger logger = this; logger != null; logger = logger.Parent)
        {
            foreach (var handler in logger._handlers)
            {
                handler.Write(this, level, message);
                handled = true;
            }
        }
        if (handled) return;
        string line = "[" + Name + "] " + message;
        if (level == LogHandler.Level.Error) UnityEngine.Debug.LogError(line);
        else if (level == LogHandler.Level.Warning) UnityEngine.Debug.LogWarning(line);
        else UnityEngine.Debug.Log(line);
    }
}
