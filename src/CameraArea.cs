/*
 * Wraps a box collider whose world-space bounds decide whether a position lies inside the camera
 * area.
 */
using UnityEngine;

public class CameraArea : Singleton<CameraArea>
{
	public Collider CacheCollider;
	
	// Use this for initialization
	void Start ()
	{
		CacheCollider = GetComponent<BoxCollider>();
	}

	protected override void Initialize ()
	{
		
	}

	public bool IsContain(Vector3 pos)
	{
		return CacheCollider.bounds.Contains(pos);
	}
}
