/*
 * Places this transform from a normalized Viewport point, where 0.5 is the centre and the view is
 * treated as 800 units tall, keeping its z.
 */
using UnityEngine;

public class PanelViewport : MonoBehaviour {
    public Vector2 Viewport;

    void Start() {
        SetViewport();
    }

    public void SetViewport() {
        var v = transform.localPosition;
        // Example: Viewport (1, 0.5) on a 1600x900 screen gives x = 0.5 * 800 * 1600 / 900 ≈ 711
        // and y = 0.
        transform.localPosition = new Vector3(
        (Viewport.x - 0.5f) * 800f * Screen.width / Screen.height,
        (Viewport.y - 0.5f) * 800f,
        v.z);
    }

    void OnDrawGizmos() {
        // Outside play mode, a fixed 480:800 aspect stands in for the live screen.
        if (!Application.isPlaying) {
            var v = transform.localPosition;
            transform.localPosition = new Vector3(
            (Viewport.x - 0.5f) * 800f * 480 / 800,
            (Viewport.y - 0.5f) * 800f,
            v.z);
        }
    }

    /// <summary>
    /// Unity also calls Reset when the component is reset in the editor, which reapplies the
    /// placement.
    /// </summary>
    public void Reset() {
        SetViewport();
    }
}
