/*
 * On each orientation change, sets the selector scroller's scroll-enable height to one of two
 * inspector values.
 */
using UnityEngine;

public class EX2DSelectScrollerEnableHeightChanger : OrientationHandler {
    [SerializeField, AutoSet(false)]
    EX2D_Select_Scroller selectorScoller;

    [SerializeField]
    float landscapeHeight;

    [SerializeField]
    float portraitHeight;

    protected override void OnChangedOrientation(OrientationManager.Orientation o) {
        // Any orientation other than LANDSCAPE takes the portrait height.
        if (o == OrientationManager.Orientation.LANDSCAPE) {
            selectorScoller.SetScrollEnableHeight(landscapeHeight);
        } else {
            selectorScoller.SetScrollEnableHeight(portraitHeight);
        }
    }
}
