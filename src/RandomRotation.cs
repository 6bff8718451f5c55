/*
 * On Start, rotates the object once by random angles within ±max per axis; by default only around
 * Y.
 */
using UnityEngine;

public class RandomRotation : MonoBehaviour {

public float rotationMaxX = 0.0f;
public float rotationMaxZ = 0.0f;

public float rotationMaxY = 360;

void Start (){
	float x = Random.Range(-rotationMaxX, rotationMaxX);
	float y = Random.Range(-rotationMaxY, rotationMaxY);
	float z = Random.Range(-rotationMaxZ, rotationMaxZ);
	transform.Rotate(x, y, z);
}
}
