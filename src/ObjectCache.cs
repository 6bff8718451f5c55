using System;

/// <summary>
/// A lazily found Unity object: Get looks it up on first use, and again once the cached one has
/// been destroyed.
/// </summary>
public class ObjectCache<T> where T : UnityEngine.Object
{
    private readonly Func<T> _find;
    private T _cached;

    public ObjectCache(Func<T> find)
    {
        _find = find;
    }

    public T Get()
    {
        if (!_cached)
        {
            _cached = _find();
        }
        return _cached;
    }
}
