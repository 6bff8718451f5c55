using UnityEngine;

/// <summary>
/// A screen area taken from the object's BoxCollider, for screens that route a touch to the part
/// under it.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class TouchArea : MonoBehaviour
{
	public bool IsInTouchArea(Vector3 inputPosition, Camera camera)
	{
		BoxCollider box = GetComponent<BoxCollider>();
		Vector3 point = transform.InverseTransformPoint(camera.ScreenToWorldPoint(inputPosition));
		Vector3 min = box.center - box.size / 2f;
		Vector3 max = box.center + box.size / 2f;
		return min.x <= point.x && point.x <= max.x && min.y <= point.y && point.y <= max.y;
	}
}
