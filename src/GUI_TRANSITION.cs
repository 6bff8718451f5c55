/// <summary>
/// Transitions of EX2D_GUITransition; each name is the name of its method there.
/// </summary>
public enum GUI_TRANSITION
{
    DefaultClose,
    DefaultOpen,
    Delay,
    FadeIn,
    FadeOut,
    LeftIn,
    LeftOut,
    RightIn,
    RightOut,
    UpIn,
    UpOut,
    DownIn,
    DownOut,
    ScaleHeightIn,
    ScaleHeightOut,
    ScaleIn,
    ScaleOut,
}
