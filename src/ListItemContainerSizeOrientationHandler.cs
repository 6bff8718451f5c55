/*
 * Sizes a FixedListItemContainer from a serialized landscape or portrait Vector2, passing each
 * component rounded to an int.
 */
using UnityEngine;

public class ListItemContainerSizeOrientationHandler : OrientationHandler {

    [AutoSetAttribute(false)]
    [SerializeField]
    private FixedListItemContainer listItemContainer;

    [SerializeField]
    private Vector2 landscapeSize;

    [SerializeField]
    private Vector2 portraitSize;

    /// <summary>
    /// Setting either size stores it only; the container is not resized until the next change or
    /// Reposition.
    /// </summary>
    public Vector2 LandscapeSize {
        get {
            return this.landscapeSize;
        }
        set {
            this.landscapeSize = value;
        }
    }

    public Vector2 PortraitSize {
        get {
            return this.portraitSize;
        }
        set {
            this.portraitSize = value;
        }
    }

    protected override void OnChangedOrientation(OrientationManager.Orientation o) {
        // Every orientation that is not landscape, UNKNOWN included, uses portraitSize.
        // Mathf.RoundToInt sends a half to the even neighbour, so 320.5 becomes 320.
        if (o == OrientationManager.Orientation.LANDSCAPE) {
            listItemContainer.SetSize(Mathf.RoundToInt(landscapeSize.x), Mathf.RoundToInt(landscapeSize.y));
        } else {
            listItemContainer.SetSize(Mathf.RoundToInt(portraitSize.x), Mathf.RoundToInt(portraitSize.y));
        }
    }
}
