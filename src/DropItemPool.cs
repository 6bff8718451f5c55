/*
 * Keeps one pool of inactive drop-item instances per item id, built on demand under this
 * singleton's GameObject. Each pool loads its item's prefab asynchronously. Requests that arrive
 * before the load are queued and replayed once a non-null prefab arrives, so Get and Prepare may
 * call back later rather than right away. Returned instances are deactivated and put back on the
 * stack, and instances for an unknown id are destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DropItemPool : Singleton<DropItemPool>
{
	private class DropItemCache
	{
		private ItemModel item;
		private GameObject prefab;
		private MaterialModelLoader modelLoader;
		private Transform parent;
		private Stack<GameObject> caches = new Stack<GameObject>();
		/// <summary>
		/// Holds deferred CreateCache calls. These run once, in order, the first time a non-null
		/// prefab arrives, and are then cleared.
		/// </summary>
		private List<Action> onLoadPrefab = new List<Action>();

		public DropItemCache()
		{
		}

		public void Initialize(ItemModel item, GameObject pool)
		{
			parent = pool.transform;
			this.item = item;

			// Every new item cache adds another MaterialModelLoader to the same pool GameObject.
			modelLoader = pool.AddComponent<MaterialModelLoader>();
			modelLoader.Load(item, MaterialModelLoader.LoadType.Battle, _prefab =>
			{
				if (_prefab != null)
				{
					prefab = _prefab;
					foreach (var callback in this.onLoadPrefab)
					{
						callback();
					}
					this.onLoadPrefab.Clear();
				}
			});
		}

		public void Get(Action<GameObject> callback)
		{
			if (caches.Count > 0)
			{
				callback(caches.Pop());
			}
			else
			{
				// With an empty stack, CreateCache(1) tops it up to one instance, and the callback
				// then pops that instance.
				CreateCache(1, () =>
				{
					callback(caches.Pop());
				});
			}
		}

		public void CreateCache(int count, Action callback)
		{
			if (prefab == null)
			{
				onLoadPrefab.Add(() =>
				{
					CreateCache(count, callback);
				});
			}
			else
			{
				// This fills the stack up to count in total, not count more. Example: with 2
				// cached and count 5, three instances are made. With 7 cached, none are made.
				for (int i = this.caches.Count; i < count; ++i)
				{
					var instance = GameObject.Instantiate(prefab) as GameObject;
					var effectModelRoot = instance.GetComponent<MaterialEffectModelRoot>();
					// Each instance needs a MaterialEffectModelRoot component, which receives the
					// item's model.
					effectModelRoot.LoadModel(this.item);
					instance.SetActive(false);
					instance.transform.parent = parent;
					this.caches.Push(instance);
				}
				if (callback != null)
				{
					callback();
				}
			}
		}

		public void Return(GameObject instance)
		{
			instance.transform.parent = parent;
			instance.SetActive(false);
			caches.Push(instance);
		}
	}

	private Dictionary<int, DropItemCache> idToCache = new Dictionary<int, DropItemCache>();

	public DropItemPool()
	{
	}

	protected override void Initialize()
	{
	}

	public void Prepare(ItemModel item, int count)
	{
		var cache = GetCache(item);
		cache.CreateCache(count, () =>
		{
		});
	}

	private DropItemCache GetCache(ItemModel item)
	{
		DropItemCache dropItemCache;
		// A cache is keyed by item.id, so items that share an id share one pool and one prefab.
		if (this.idToCache.TryGetValue(item.id, out dropItemCache))
		{
			return dropItemCache;
		}
		else
		{
			dropItemCache = new DropItemCache();
			dropItemCache.Initialize(item, this.gameObject);
			this.idToCache.Add(item.id, dropItemCache);
			return dropItemCache;
		}
	}

	public void Get(ItemModel item, Action<GameObject> callback)
	{
		var cache = GetCache(item);
		cache.Get(callback);
	}

	public void Return(ItemModel item, GameObject instance)
	{
		DropItemCache dropItemCache;
		if (this.idToCache.TryGetValue(item.id, out dropItemCache))
		{
			dropItemCache.Return(instance);
		}
		else
		{
			// An instance whose id never had a pool is destroyed instead of kept.
			Destroy(instance);
		}
	}
}
