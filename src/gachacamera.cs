/*
 * Orbits the camera around a pivot, which is targetOffset plus the target's position when a target
 * is set, at a fixed distance, recomputing the pose every Update from eulerAngle. When control is
 * enabled, a horizontal touch or mouse drag changes only the yaw. The touching flag skips the
 * first frame of contact, so no jump comes from a stale last_position. In landscape mode
 * pos_offset is added in camera space.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class GachaCamera : MonoBehaviour
{
	public enum ROTATION_TYPE
	{
		XYZ,
		ZYX
	}

	private Transform trans;

	public Vector3 pos_offset = Vector3.zero;

	public Transform target;

	public Vector3 targetOffset = Vector3.zero;

	public Vector3 eulerAngle = Vector3.zero;

	public float distance = 10f;

	public bool updateUpVector;

	public Vector3 upvector = Vector3.up;

	public float rotation_speed = 5f;

	public ROTATION_TYPE rotationType = ROTATION_TYPE.ZYX;

	private bool isEnableControl;

	private Vector3 last_position;

	private bool touching;

	public bool IsEnableControl
	{
		get
		{
			return isEnableControl;
		}
		set
		{
			isEnableControl = value;
		}
	}

	private void Awake()
	{
		trans = base.transform;
	}

	public void Update()
	{
		if (IsEnableControl)
		{
			if (Input.touchCount > 0)
			{
				if (touching)
				{
					// Touch uses Unity's per-frame deltaPosition, while the mouse branch derives
					// its delta from last_position.
					eulerAngle.y += Input.GetTouch(0).deltaPosition.x * rotation_speed * Time.deltaTime;
				}
				touching = true;
				last_position = Input.GetTouch(0).position;
			}
			else if (Input.GetMouseButton(0))
			{
				if (touching)
				{
					eulerAngle.y += (Input.mousePosition - last_position).x * rotation_speed * Time.deltaTime;
				}
				touching = true;
				last_position = Input.mousePosition;
			}
			else
			{
				touching = false;
			}
		}
		Vector3 pivot = targetOffset;
		if (target != null)
		{
			pivot += target.position;
		}
		Quaternion orbitRotation = calcQuat();
		Vector3 viewDir = orbitRotation * Vector3.forward;
		// With eulerAngle zero, viewDir is (0,0,1), so a distance of 10 puts the camera at pivot
		// minus (0,0,10), looking along +Z at the pivot.
		trans.position = pivot - viewDir * distance;
		Vector3 upwards = upvector;
		if (updateUpVector)
		{
			// Rotating the up vector with the orbit keeps it tilted with a rolled or pitched view.
			upwards = orbitRotation * upvector;
		}
		trans.rotation = Quaternion.LookRotation(viewDir, upwards);
		if ((bool)Singleton<OrientationManager>.I && Singleton<OrientationManager>.I.CurrentMode == OrientationManager.Orientation.LANDSCAPE)
		{
			trans.position += trans.rotation * pos_offset;
		}
	}

	private Quaternion calcQuat()
	{
		Quaternion rotation = Quaternion.identity;
		Quaternion rotX = Quaternion.AngleAxis(eulerAngle.x, Vector3.right);
		Quaternion rotY = Quaternion.AngleAxis(eulerAngle.y, Vector3.up);
		Quaternion rotZ = Quaternion.AngleAxis(eulerAngle.z, Vector3.forward);
		switch (rotationType)
		{
		case ROTATION_TYPE.XYZ:
			rotation = rotX * rotY * rotZ;
			break;
		case ROTATION_TYPE.ZYX:
			// In a product, the rightmost rotation is applied to a vector first, so ZYX applies
			// pitch, then yaw, then roll.
			rotation = rotZ * rotY * rotX;
			break;
		}
		return rotation;
	}
}
