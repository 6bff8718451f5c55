/*
 * Sizes a scroll view to the exSpriteBorder on the parent handler's object. The size is the
 * border's size times its scale, optionally divided by this object's own scale, less a margin. The
 * object is then moved to the border's x and y. The helper refreshes start position, items,
 * clipper, content size and collider, and one more clipper update is queued through a zero-second
 * delayed call.
 */
using UnityEngine;

/// <summary>
/// ScrollView sprite border, ScrollViewを内包する、もしくは親になるスプライトボーダーのサイズに合わせてスクロール
/// </summary>

public class ScrollViewSizeFitter : OrientationHandler {
    [SerializeField]
    private EX2D_ScrollView scrollView = null;

    [SerializeField]
    private Vector2 margin = Vector2.zero;

    [SerializeField]
    private bool takeSelfScale = false;

    protected override void OnChangedOrientation(OrientationManager.Orientation o) {
        // parent handler has exSpriteBorder
        var sb = parentHandler.GetComponent<exSpriteBorder>();
        // Example: a border 200 wide at scale 0.5 gives 100. With takeSelfScale and a local x
        // scale of 2, it gives 50.
        var sizeX = sb.width * sb.scale.x;
        var sizeY = sb.height * sb.scale.y;

        // take self scale
        if (takeSelfScale) {
            var localScale = transform.localScale;
            sizeX /= localScale.x;
            sizeY /= localScale.y;
        }

        // resize
        scrollView.ScrollViewSize = new Vector2(sizeX, sizeY) - margin;

        if (scrollView.Helper) {
            scrollView.Helper.RepositionItems();
        }


        var pos = transform.position;
        var sbPos = sb.transform.position;
        pos.x = sbPos.x;
        // Only x and y follow the border, and this object keeps its own z.
        pos.y = sbPos.y;

        transform.position = pos;

        scrollView.Helper.UpdateStartPosition();
        scrollView.Helper.RepositionItems();
        scrollView.Helper.UpdateClipper(false);//don't Invalidate
        scrollView.Helper.UpdateScrollContentSize(0.0f, 0.0f);
        scrollView.Helper.UpdateColliderSize();

        UnityUtils.InvokeAfterSeconds(this, 0.0f, () => scrollView.Helper.UpdateClipper());
    }
}
