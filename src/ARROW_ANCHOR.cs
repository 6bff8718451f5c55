/// <summary>
/// Side of the target that a tutorial arrow points to.
/// </summary>
public enum ARROW_ANCHOR
{
    TopTo,
    RightTo,
    BottomTo,
    LeftTo,
}
