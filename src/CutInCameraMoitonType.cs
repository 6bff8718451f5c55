/// <summary>
/// The camera motion of a weapon's cut-in.
/// </summary>
public enum CutInCameraMoitonType
{
    Blade,
    Lance,
    Hammer,
    Glove,
    Rod,
}
