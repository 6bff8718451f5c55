/*
 * Pushes the configured portrait and landscape sizes and line counts onto the scroll view inside
 * this locator's prefab instance, both when the instance is created and, in the editor while not
 * playing, whenever gizmos are drawn. SetSize finds the scroll view, fills in whichever
 * orientation handler components it carries, applies the size for the current orientation and then
 * repositions the items.
 */
using UnityEngine;

public class ScrollViewPrefabLocator : PrefabLocator
{
    [SerializeField] private Vector2 portraitSize;
    [SerializeField] private Vector2 landscapeSize;
    [SerializeField] private int portraitLines = 4;
    [SerializeField] private int landscapeLines = 6;

    protected override void OnInstanceCreated()
    {
        SetSize();
    }

    private void SetSize()
    {
        EX2D_ScrollView scrollView = GetInstance<EX2D_ScrollView>();
        if (scrollView == null)
        {
            // If the instance itself is not the scroll view, the first one among its children is
            // used; passing true includes inactive children in the search.
            EX2D_ScrollView[] scrollViews = instance.GetComponentsInChildren<EX2D_ScrollView>(true);
            if (scrollViews.Length > 0)
            {
                scrollView = scrollViews[0];
            }
        }

        ScrollViewOrientationHandler orientationHandler = scrollView.GetComponent<ScrollViewOrientationHandler>();
        if (orientationHandler != null)
        {
            // Handlers receive sizes as fractions of an 800x450 landscape or 450x800 portrait
            // reference, computed by CalculateNormalizedSize.
            orientationHandler.PortraitSize = CalculateNormalizedSize(OrientationManager.Orientation.PORTRAIT);
            orientationHandler.LandscapeSize = CalculateNormalizedSize(OrientationManager.Orientation.LANDSCAPE);
        }

        ScrollViewSizeOrientationHandler sizeOrientationHandler = scrollView.GetComponent<ScrollViewSizeOrientationHandler>();
        if (sizeOrientationHandler != null)
        {
            sizeOrientationHandler.portraitSize = portraitSize;
            sizeOrientationHandler.landscapeSize = landscapeSize;
        }

        ScrollViewLinesOrientationHandler lineOrientationHandler = scrollView.GetComponent<ScrollViewLinesOrientationHandler>();
        if (lineOrientationHandler != null)
        {
            lineOrientationHandler.portraitLines = portraitLines;
            lineOrientationHandler.landscapeLines = landscapeLines;
        }

        // An orientation other than these two leaves ScrollViewSize as it was.
        switch (OrientationManager.I.CurrentMode)
        {
        case OrientationManager.Orientation.LANDSCAPE:
            scrollView.ScrollViewSize = landscapeSize;
            break;
        case OrientationManager.Orientation.PORTRAIT:
            scrollView.ScrollViewSize = portraitSize;
            break;
        }
        scrollView.Helper.RepositionItems(null);
    }

    /// <summary>
    /// Divides by the reference dimensions, with width and height swapped for portrait. For
    /// example, a landscapeSize of (400, 225) gives (0.5, 0.5), and a portraitSize of (225, 400)
    /// also gives (0.5, 0.5).
    /// </summary>
    private Vector2 CalculateNormalizedSize(OrientationManager.Orientation orientation)
    {
        Vector2 normalized = Vector2.zero;
        switch (orientation)
        {
        case OrientationManager.Orientation.LANDSCAPE:
            normalized.x = landscapeSize.x / 800f;
            normalized.y = landscapeSize.y / 450f;
            break;
        case OrientationManager.Orientation.PORTRAIT:
            normalized.x = portraitSize.x / 450f;
            normalized.y = portraitSize.y / 800f;
            break;
        }
        return normalized;
    }

    protected override void OnDrawGizmosImpl()
    {
        // Runs only in edit mode, so size edits in the inspector show at once without affecting
        // play.
        if (Application.isPlaying)
        {
            return;
        }

        SetSize();
    }
}
