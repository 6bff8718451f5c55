/*
 * Downloads one asset bundle through the ResourceManager singleton and keeps a single instance of
 * its GameObject as a child of this object. StartLoad returns early when the held resource already
 * covers the path. Otherwise it releases the previous instance and holder before queuing the new
 * load. The completion callback stores the holder, instantiates the asset and reports success or
 * failure through the optional callbacks.
 */
using System.Collections.Generic;
using UnityEngine;

public class DynamicAssetBundleLoader : MonoBehaviour
{
    private GameObject m_Instance;

    private ResourceHolder m_ResourceHolder;

    public void StartLoad(string assetPath, int assetVersion, System.Action onLoadSucceeded = null, System.Action onLoadFalied = null)
    {
        if(m_ResourceHolder != null)
        {
            // 読み込み済みであれば再ダウンロードしない
            if(m_ResourceHolder.Contains(assetPath))
            {
                return;
            }
        }

        // The old instance and holder are released before the request, so a failed load leaves
        // nothing displayed.
        Dispose();

        List<LoadCommand> commands = new System.Collections.Generic.List<LoadCommand>()
        {
            new LoadCommand(assetPath, assetVersion, false),
        };

        Singleton<ResourceManager>.I.Load(commands,
            (holders) =>
            {
                // A missing key and a null holder both count as failure; the callback returns
                // without touching m_ResourceHolder, which stays null after the Dispose above.
                if(!holders.ContainsKey(assetPath) || holders[assetPath] == null)
                {
                    Debug.LogError("[DynamicAssetBundleLoader] Download error! " + assetPath);

                    if (onLoadFalied != null)
                    {
                        onLoadFalied();
                    }

                    return;
                }
                else
                {
                    m_ResourceHolder = holders[assetPath];
                    SetAsset(m_ResourceHolder.Resource as GameObject);

                    if (onLoadSucceeded != null)
                    {
                        onLoadSucceeded();
                    }
                }
            }, null, null);
    }

    public void Dispose()
    {
        if (m_Instance != null)
        {
            Destroy(m_Instance);
            m_Instance = null;
        }

        if (m_ResourceHolder != null)
        {
            m_ResourceHolder.Dispose();
            m_ResourceHolder = null;
        }
    }

    private void SetAsset(GameObject asset)
    {
        m_Instance = Instantiate(asset) as GameObject;
        // The clone is parented under this loader and given its layer, and m_Instance keeps it so
        // Dispose can destroy it later.
        m_Instance.transform.parent = this.transform;
        m_Instance.transform.ClearLocal();

        m_Instance.SetLayer(this.gameObject.layer);
    }
}
