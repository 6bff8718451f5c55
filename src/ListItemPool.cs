/*
 * Singleton pool of inactive ListItemEquipment objects. They are created from ListItemPrefab one
 * per frame, so building the default 300 does not stall a single frame. Callers ask through
 * GetListItemPool: before creation finishes their callbacks are queued and all run together at the
 * end; afterwards a callback runs at once. Reset moves every item back under the pool, zeroes its
 * position and hides it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ListItemPool : Singleton<ListItemPool>
{
    [SerializeField]
    int m_PoolCount = 300;
    public int PoolCount
    {
        get
        {
            return m_PoolCount;
        }
    }

    [SerializeField]
    GameObject ListItemPrefab;

    /// <summary>
    /// Callbacks from callers that asked before the pool was ready. They are invoked together once
    /// creation ends.
    /// </summary>
    Action<ListItemEquipment[]> ListItemPoolCreated;

    /// <summary>
    /// Null until creation finishes, which is how GetListItemPool decides whether to queue a
    /// callback or call it at once.
    /// </summary>
    ListItemEquipment[] m_Items;

    protected override void Initialize()
    {
        StartCoroutine(CreateListItem());
    }

    public void Reset()
    {
        // Before creation finishes there is nothing to take back.
        if (m_Items == null)
        {
            return;
        }
        var trans = transform;
        for (int i = 0; i < m_Items.Length; i++)
        {
            var card = m_Items[i].gameObject;
            card.transform.parent = trans;
            card.transform.localPosition = Vector3.zero;
            card.SetActive(false);
        }
    }

    public void GetListItemPool(Action<ListItemEquipment[]> onListItemPoolCreated)
    {
        if (m_Items != null)
        {
            if (onListItemPoolCreated != null)
            {
                onListItemPoolCreated(m_Items);
            }
        }
        else
        {
            ListItemPoolCreated += onListItemPoolCreated;
        }
    }

    IEnumerator CreateListItem()
    {
        List<ListItemEquipment> ret = new List<ListItemEquipment>();
        Transform trans = transform;

        for (int i = 0; i < PoolCount; i++)
        {
            GameObject listItem = Instantiate(ListItemPrefab) as GameObject;
            listItem.name = "ListItemEquipment";
            listItem.transform.parent = trans;

            ListItemEquipment item_component = listItem.GetComponent<ListItemEquipment>();
            listItem.SetActive(false);
            ret.Add(item_component);
            // Spreads creation over frames, one item each, so the default 300 items take 300
            // frames.
            yield return null;
        }

        m_Items = ret.ToArray();

        if (ListItemPoolCreated != null)
        {
            ListItemPoolCreated(m_Items);
        }
    }
}
