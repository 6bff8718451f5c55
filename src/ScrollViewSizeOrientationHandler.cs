/*
 * Sets a scroll view to one of two inspector sizes chosen by orientation. Its helper then
 * refreshes start position, item layout, clipper, content size and collider, and one more clipper
 * update is queued through a zero-second delayed call.
 */
using UnityEngine;
public class ScrollViewSizeOrientationHandler : OrientationHandler
{
    [SerializeField]
    private EX2D_ScrollView scrollView;
    public Vector2 portraitSize = new Vector2(100, 100);
    public Vector2 landscapeSize = new Vector2(100, 100);


    protected override void OnChangedOrientation(OrientationManager.Orientation orientation)
    {
        // Orientations other than these two leave the size unchanged, but the helper refresh still
        // runs.
        switch (orientation)
        {
            case OrientationManager.Orientation.PORTRAIT:
                scrollView.ScrollViewSize = portraitSize;
                break;
            case OrientationManager.Orientation.LANDSCAPE:
                scrollView.ScrollViewSize = landscapeSize;
                break;
        }
        scrollView.Helper.UpdateStartPosition();
        scrollView.Helper.RepositionItems();
        scrollView.Helper.UpdateClipper(false); // don't Invalidate
        scrollView.Helper.UpdateScrollContentSize(0.0f, 0.0f);
        scrollView.Helper.UpdateColliderSize();

        UnityUtils.InvokeAfterSeconds(this, 0.0f, () => scrollView.Helper.UpdateClipper());
    }
}
