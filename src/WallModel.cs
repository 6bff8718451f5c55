/*
 * This is serializable wall placement data: a model name, a version and an XZTransformModel. Its
 * localPosition and localScale pack the X and Z floats into new Vector2 values, with Z in the y
 * slot.
 */
using System;
using UnityEngine;

[Serializable]
public class WallModel
{
	public string modelName;
	public int version;
	public XZTransformModel xzTransform;
}

[Serializable]
public class XZTransformModel
{
	public float localPositionX;
	public float localPositionZ;
	public float localRotation;
	public float localScaleX;
	public float localScaleZ;

	public Vector2 localPosition
	{
		get
		{
			return new Vector2(localPositionX, localPositionZ);
		}
	}

	public Vector2 localScale
	{
		get
		{
			return new Vector2(localScaleX, localScaleZ);
		}
	}
}
