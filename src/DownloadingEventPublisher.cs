/*
 * Forwards file download and load progress to a list of registered receivers. Registration is
 * idempotent, and the list is emptied when the object is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class DownloadingEventPublisher : MonoBehaviour
{
    // This step is necessary because IDownloadingEventReceiver references (interface) will be serialized.
    List<IDownloadingEventReceiver> receivers = new List<IDownloadingEventReceiver>();

    void OnDestroy()
    {
        receivers.Clear();
    }

    // receiver validate should be checked by receiver self.

    public void RegisterReceiver(IDownloadingEventReceiver receiver)
    {
        // Duplicates are ignored, so each receiver gets every event once.
        if (receivers.Contains(receiver))
            return;
        receivers.Add(receiver);
    }

    public void UnregisterReceiver(IDownloadingEventReceiver receiver)
    {
        if (!receivers.Contains(receiver))
            return;
        receivers.Remove(receiver);
    }

    public void OnFileProgressUpdated(float progression)
    {
        // Receivers must not register or unregister from inside a callback, because changing the
        // list during ForAllReceivers' foreach throws.
        ForAllReceivers((r) => r.OnFileProgressUpdated(progression));
    }

    public void OnLoadProgressUpdated(int progression, int maxNum)
    {
        ForAllReceivers((r) => r.OnLoadProgressUpdated(progression, maxNum));
    }

    void ForAllReceivers(System.Action<IDownloadingEventReceiver> proc)
    {
        foreach (var r in receivers)
        {
            // Null entries are skipped rather than removed, so they stay in the list until
            // unregistered or until OnDestroy clears it.
            if (r == null)
                continue;

            proc(r);
        }
    }
}
