/*
 * Slides the title background in from 400 units to the left of a chosen anchor when the menu
 * opens. The anchor is the lower one unless SetPositionUpper is called before opening, and both
 * closing paths reset it to lower. Orientation changes and editor gizmo drawing snap the
 * background straight onto the anchor.
 */
using UnityEngine;

public class Menu_Title : EX2D_GUIController
{
    public GameObject TitleBg;

    public TextMesh TitleTextMesh;

    [SerializeField]
    private Transform upperPosition;

    [SerializeField]
    private Transform lowerPosition;

    private Transform currentPosition;

    /// <summary>
    /// Only read by OnDrawGizmos, to preview the upper or lower layout in the editor.
    /// </summary>
    [SerializeField]
    private bool debugPositionUpper = false;

    void Awake()
    {
        currentPosition = lowerPosition;
    }

    public override void OnOpened()
    {
        base.OnOpened();
        // Starts the tween from an offset so the background visibly slides in over 0.4 seconds.
        TitleBg.transform.localPosition = Vector3Utils.AddX(currentPosition.localPosition,-400f);
        iTween.MoveTo(TitleBg, iTween.Hash("position", currentPosition, "time", 0.4f));
    }

    protected override void OnPreClose()
    {
        // Resetting here and in OnClosed means the next open uses the lower anchor unless
        // SetPositionUpper is called again.
        SetPositionLower();
        base.OnPreClose();
    }

    public override void OnClosed()
    {
        SetPositionLower();
        base.OnClosed();
    }

    public void Close()
    {
        base.Close("None");
    }

    public void SetPositionUpper()
    {
        currentPosition = upperPosition;
    }

    public void SetPositionLower()
    {
        currentPosition = lowerPosition;
    }

    public override void OnOrientationChanged(OrientationManager.Orientation orientation)
    {
        // Stops a slide that is still running so it cannot pull the background away from the
        // snapped position.
        if (TitleBg.transform.localPosition != currentPosition.localPosition)
            iTween.Stop(TitleBg);
        TitleBg.transform.localPosition = currentPosition.localPosition;
    }

    void OnDrawGizmos()
    {
        // Runs only outside play mode, so the preview never overwrites runtime positions.
        if (Application.isPlaying) return;
        currentPosition = debugPositionUpper ? upperPosition : lowerPosition;
        TitleBg.transform.localPosition = currentPosition.localPosition;
    }
}
