/*
 * Base class for stage objects identified by a serialized id. Subclasses supply one sequence of
 * downloadable resources, and both LoadResources and Clear walk that same sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public abstract class StageObjectResource
{
	[SerializeField]
	private int m_Id;
	public int id 
	{ 
		get {
			return m_Id;
		}
		private set {
			m_Id = value;
		}
	}
	public abstract IEnumerable<Coroutine> Prepare();
	protected abstract IEnumerable<DownloadableResource> DownloadableResources();

	protected StageObjectResource()
	{

	}

    protected Coroutine LoadResources()
    {
        return CharacterResourceLoader.Load(DownloadableResources());
	}

	public void Clear()
	{
		// DownloadableResources is enumerated again here, so every resource the subclass yields
		// gets its own Clear call.
		foreach (var resource in DownloadableResources())
		{
			resource.Clear();
		}
	}
}
