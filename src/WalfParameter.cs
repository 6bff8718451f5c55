/*
 * MonoBehaviour with empty Start and Update, so it holds no data and does nothing per frame.
 */
using UnityEngine;

public class WalfParameter : MonoBehaviour
{
	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
}
