/*
 * Base for caches that hold one versioned object and reload it through the subclass's SendRequest
 * only when a newer version is asked for. A download replaces the data only when its response is
 * not an error.
 */
using UnityEngine;
using System;

public abstract class VersionedCache<T> : ICacheUpdater where T : IHasVersion
{
    protected VersionedCache()
    {
    }

    public T data { get; protected set; }

    public void GetData(int version, Action<IErrorResponseModel> onComplete)
    {
        if (ShouldUpdate(version))
        {
            Update(onComplete);
        }

        else
        {
            // Nothing to fetch, so completion is reported at once with a null error model.
            onComplete(null);
        }
    }

    public bool ShouldUpdate(int version)
    {
        if (data == null)
        {
            return true;
        }

        else
        {
            // A strictly greater version is needed; an equal version keeps the cached data.
            return (version > data.version);
        }
    }

    public void Update(Action<IErrorResponseModel> onComplete)
    {
        SendRequest((downloadData, model) =>
        {
            if (!model.IsError())
            {
                this.data = downloadData;
            }
            onComplete(model);
        });
    }

    protected abstract void SendRequest(Action<T, IErrorResponseModel> onComplete);
}
