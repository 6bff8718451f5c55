/*
 * A ScriptableObject asset that holds a serialized array of stage object resources, looked up by
 * id with a linear scan.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StageObjectResourceList : ScriptableObject
{
	/// <summary>
	/// Construct
	/// </summary>
	public StageObjectResourceList()
	{
	}
}

public class StageObjectResourceList<T> : StageObjectResourceList where T : StageObjectResource
{
	/// <summary>
	/// Construct
	/// </summary>
	public StageObjectResourceList() : base()
	{
	}

	[SerializeField]
	private T[] resources;

	public T GetResource(int id)
	{
		// Returns the first entry whose id matches, or null when none does. GetResources returns
		// every match when several entries share an id.
		return resources.FirstOrDefault(x => x.id == id);
	}

	public IEnumerable<T> GetResources(int id)
	{
		return resources.Where(x => x.id == id);
	}

	public void ClearAll()
	{
		// Clears each entry's downloadable resources and keeps the array itself.
		foreach (var resource in resources)
		{
			resource.Clear();
		}
	}
}
