/*
 * On each orientation change, shows a renderer only when the inspector flag for the new
 * orientation is set, and hides it otherwise.
 */
using UnityEngine;

public class RendererActivator : OrientationHandler {
    [SerializeField, AutoSet(false)]
    Renderer renderer;
    
    [SerializeField]
    bool landscape;
    
    [SerializeField]
    bool portrait;


    protected override void OnChangedOrientation(OrientationManager.Orientation o) {
        // With both flags false, the renderer is hidden in every case.
        if ((o == OrientationManager.Orientation.LANDSCAPE && landscape) || (o == OrientationManager.Orientation.PORTRAIT && portrait)) {
            renderer.enabled = true;
        } else {
            renderer.enabled = false;
        }
    }
}
