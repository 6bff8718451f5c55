using System;

/// <summary>
/// A cache that fetches its data again when a newer version than the one it holds is asked for.
/// </summary>
public interface ICacheUpdater
{
    void GetData(int version, Action<IErrorResponseModel> onComplete);
}
