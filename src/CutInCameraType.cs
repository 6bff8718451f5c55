/// <summary>
/// Which cut-in camera shows a cut-in.
/// </summary>
public enum CutInCameraType
{
    UpperCamera,
    LowerCamera,
}
