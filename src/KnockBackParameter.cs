/*
 * Plain knock-back data; the Direction, InitialSpeed and Duration properties read and write the
 * public fields dr, isp and du, plus a DontRotate flag.
 */
using UnityEngine;
public class KnockBackParameter
{
	public Vector3 Direction
	{
		get
		{
			return dr;
		}
		set
		{
			dr = value;
		}
	}
	public float InitialSpeed
	{
		get
		{
			return isp;
		}
		set
		{
			isp = value;
		}
	}
	public float Duration
	{
		get
		{
			return du;
		}
		set
		{
			du = value;
		}
	}
	public Vector3 dr;
	public float isp;
	public float du;
	public bool DontRotate;
}
