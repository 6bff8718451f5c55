/*
 * Runs SetBgSize once at start and again on every editor gizmo draw.
 */
using UnityEngine;

public class PanelBg : MonoBehaviour {
    void Start() {
        SetBgSize();
    }

    public void SetBgSize() {
    }

    void OnDrawGizmos() {
        SetBgSize();
    }
}
