/*
 * Switches every child renderer's materials to one named shader on Awake, and on request gives
 * them an orthographic projection matrix that zooms into the GUI camera's viewport rect. An OnGUI
 * slider picks the zoom on a log scale, and a button applies it.
 */
using UnityEngine;

public class PartialZoomableProjection : MonoBehaviour {
	private const string partialZoomableProjectionShaderName = "Unlit/Texture2";

	float debugZoom;
	
	void Awake() {
		var renderers = GetComponentsInChildren<Renderer>();
		foreach (var r in renderers) {
			foreach (var m in r.materials) {
				m.shader = Shader.Find(partialZoomableProjectionShaderName);
			}
		}
	}
	
    public void ApplyZoom(float zoom) {

        var renderers = GetComponentsInChildren<Renderer>();
        foreach (var r in renderers) {
            foreach (var m in r.materials) {
                m.SetMatrix("_Projection", projectionMatrix(zoom));
            }
        }
    }
	
	/// <summary>
	/// Builds the matrix from the GUI camera's rect and clip planes, so GUIManager.I and its camera
	/// must exist when this runs.
	/// </summary>
	Matrix4x4 projectionMatrix(float zoom) {
        var r = GUIManager.I.GUICamera.rect;
        Debug.Log("rect : " + r + " sizw" + GUIManager.I.GUICamera.orthographicSize);
        // Dividing by zoom shrinks the rect around its centre: width 1 at zoom 2 gives a 0.5-wide
        // volume, which doubles magnification.
        var width = r.width / zoom;
		var height = r.height / zoom;
        var center = r.center;
		return Matrix4x4.Ortho(
			center.x - width / 2, center.x + width / 2,
			center.y - height / 2, center.y + height / 2,
            GUIManager.I.GUICamera.nearClipPlane, GUIManager.I.GUICamera.farClipPlane);
	}
	
	void OnGUI() {
		debugZoom = GUILayout.HorizontalSlider(debugZoom, -3, 3, GUILayout.Width(400));
		// The slider range -3..3 maps to zoom 0.001..1000, and slider 0 gives zoom 1.
		var zoom = Mathf.Pow(10, debugZoom);
		GUILayout.Label("zoom : " + zoom);

		if (GUILayout.Button("Apply Zoom")) {
			ApplyZoom(zoom);
		}
	}
}
