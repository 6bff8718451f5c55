/*
 * Moves a hierarchy onto the GUIClip layer and fits a clip camera's viewport to Rect. Its
 * orthographic size is scaled so the clipped content keeps the GUI camera's scale. Any camera left
 * unassigned falls back to GUIManager's cameras.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GUIClip : MonoBehaviour
{
	private Camera m_GUICamera;
	private Camera m_GUIClipCamera;

	[SerializeField]
	private Rect m_Rect;

	public Camera GUICamera
	{
		get { return this.m_GUICamera; }
		set { this.m_GUICamera = value; }
	}

	public Camera GUIClipCamera
	{
		get { return this.m_GUIClipCamera; }
		set { this.m_GUIClipCamera = value; }
	}

	public Rect Rect
	{
		get { return this.m_Rect; }
		set { this.m_Rect = value; }
	}


	public void Init ()
	{
		SetLayerRecursively (gameObject, LayerMask.NameToLayer ("GUIClip"));
		UpdateCameraRect ();
	}

	public void UpdateCameraRect ()
	{
		UpdateCameraRect(Vector2.zero);
	}

	public void UpdateCameraRect (Vector2 center)
	{
		// Does nothing while the object is inactive in the hierarchy.
		if (!this.gameObject.activeInHierarchy) {
			return;
		}

		Camera targetGUICamera = GUICamera;
		Camera targetGUIClipCamera = GUIClipCamera;

		if (null == targetGUICamera) {
			targetGUICamera = GUIManager.I.GUICamera;
		}
		
		if (null == targetGUIClipCamera) {
			targetGUIClipCamera = GUIManager.I.GUIClipCamera;
		}
		
		if (null != targetGUIClipCamera) {
			targetGUIClipCamera.rect = Rect;
			// Example: a GUI camera size of 5 with Rect.height 0.5 gives 2.5, so the half-height
			// viewport shows half the world height at the same scale.
			targetGUIClipCamera.orthographicSize = targetGUICamera.orthographicSize * Rect.height;
			Vector3 originalPos=this.transform.localPosition;
			// Centres the clip camera on the given x and y and takes z from this object's local
			// position.
			targetGUIClipCamera.transform.localPosition = new Vector3(center.x,center.y,originalPos.z);
		}
	}

	// 再帰
	public void SetLayerRecursively (GameObject go, int layerNumber)  
	{
		// The true argument includes inactive children, and the layer is looked up by name for
		// each transform.
		foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
			t.gameObject.layer = LayerMask.NameToLayer ("GUIClip");
	}
}
