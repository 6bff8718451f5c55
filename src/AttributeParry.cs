/*
 * Holds parry settings on an object: how velocity and direction are changed, a minimum speed, a
 * speed rate and a rotation.
 */
using UnityEngine;

public class AttributeParry : MonoBehaviour
{
	public enum ParryVelType
	{
		Multiply,
		Override,
		Max,
	}

	public enum ParryDirType
	{
		Rotate,
		Override,
		Max,
	}

	public ParryVelType m_velocityType;
	public float MinSpeed;
	public ParryDirType m_dirType = ParryDirType.Override;
	public float SpeedRate = 1.0f;
	public Vector3 ParryRot = Vector3.zero;

}
