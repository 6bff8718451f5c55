/*
 * This is serializable map-environment data. Its mapSphere field, a SphereModel, turns its four
 * floats into a Sphere through ToSphere.
 */
using System;
using UnityEngine;

[Serializable]
public class EnvironmentModel
{
	public int map;
	public string modelName;
	public int mapVariation;
	public int version;
    public SphereModel mapSphere;
}

[Serializable]
public class SphereModel
{
    public float r;
    public float x;
    public float y;
    public float z;

    public Sphere ToSphere()
    {
        return new Sphere(new Vector3(x, y, z), r);
    }
}
