using System.Collections.Generic;

/// <summary>
/// A lock that several holders can take; it stays locked until every holder has let go.
/// </summary>
public class Locker
{
    private readonly HashSet<object> _holders = new HashSet<object>();

    public bool IsLocked { get { return _holders.Count > 0; } }

    public void Lock(object holder)
    {
        _holders.Add(holder);
    }

    public void Unlock(object holder)
    {
        _holders.Remove(holder);
    }
}
