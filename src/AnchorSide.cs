/// <summary>
/// Nine anchor positions: the center, four edges and four corners.
/// </summary>
public enum AnchorSide
{
    Center,
    Top,
    Bottom,
    Left,
    Right,
    TopLeft,
    TopRight,
    BottomLeft,
    BottomRight,
}
