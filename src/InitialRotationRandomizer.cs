/*
 * On Awake, sets the object's world Euler angles to a random 0–360 degrees on each enabled axis.
 * Disabled axes become 0 rather than keeping their old value. Randomize can be called again for a
 * new draw.
 */
using UnityEngine;
using System;

public class InitialRotationRandomizer : MonoBehaviour
{
	[SerializeField] private bool randomizeX;
	[SerializeField] private bool randomizeY;
	[SerializeField] private bool randomizeZ;

	void Awake()
	{
		Randomize();
	}

	public void Randomize()
	{
		var vec = Vector3.zero;
		if(randomizeX)
		{
			vec.x = UnityEngine.Random.Range(0, 360.0f);
		}
		if(randomizeY)
		{
			vec.y = UnityEngine.Random.Range(0, 360.0f);
		}
		if(randomizeZ)
		{
			vec.z = UnityEngine.Random.Range(0, 360.0f);
		}
		transform.eulerAngles = vec;
	}
}
