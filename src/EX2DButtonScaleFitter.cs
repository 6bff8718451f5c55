/*
 * On each orientation change, copies this object's current local scale into the button's default
 * scale.
 */
using UnityEngine;
public class EX2DButtonScaleFitter : OrientationHandler
{
    [SerializeField]
    private EX2D_Button button;

    protected override void OnChangedOrientation(OrientationManager.Orientation o)
    {
        button.DefaultScale = transform.localScale;
    }
}
