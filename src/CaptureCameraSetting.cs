/*
 * Serializable record of camera position, rotation, viewport, model and animator for one keyed
 * capture.
 */
using System;
using UnityEngine;

[Serializable]
public class CaptureCameraSetting
{
	public string Key;
	public Vector3 cameraPosition;
	public Vector3 cameraRotation;
	public float viewport;
	public GameObject skelton;
	public RuntimeAnimatorController animationController;
	public string motionHashName;
}
