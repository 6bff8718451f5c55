/*
 * Gives a caller one counted reference to a ResourceManager.ReferenceCountingAsset and forwards
 * asset lookups to it. Construction retains the asset and Dispose releases it, which lets
 * ResourceManager.Update unload a cached entry once every holder on it is disposed. The finalizer
 * also calls Dispose, so holders that are never disposed explicitly still release their reference
 * when collected.
 */
using UnityEngine;
using System;

[Serializable]
public class ResourceHolder : IDisposable
{
    bool disposed = false;
    [SerializeField]
    ResourceManager.ReferenceCountingAsset managed_asset;

    public ResourceHolder(ResourceManager.ReferenceCountingAsset managedasset)
    {
        managed_asset = managedasset;
        managed_asset.Retain();
    } // ResourceHolder ()

    ~ResourceHolder()
    {
        Dispose();

    } // ~ResourceHolder ()

    public UnityEngine.Object Resource
    {
        get { return managed_asset.GetMainAsset(); }
    } // Resource ()

    public UnityEngine.Object GetAssetByName(string path)
    {
        return managed_asset.GetAssetByName(path);

    } // GetAssetByName ()

    public UnityEngine.Object[] GetAssetByType(Type type)
    {
        return managed_asset.GetAssetByType(type);

    } // GetAssetByType ()

    public void
    Dispose()
    {
        // The flag limits release to one, even when the finalizer runs after an explicit Dispose.
        // Lookups must not be called after disposal, because the asset reference is cleared.
        if (!disposed) {
            managed_asset.Release();
            managed_asset = null;
        }
        disposed = true;

    } // Dispose ()

    public bool Contains(string path)
    {
        return managed_asset.Contains(path);
    }

    public UnityEngine.Object Load(string path)
    {
        return managed_asset.Load(path);
    }

    public T Load<T>(string path) where T : UnityEngine.Object
    {
        return managed_asset.Load<T>(path);
    }

    public GameObject LoadGameObject(string path)
    {
        return managed_asset.LoadGameObject(path);
    }

    public void Unload()
    {
        managed_asset.Unload();
    }


} // ResourceHolder
