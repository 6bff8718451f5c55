/// <summary>
/// Whether a Chaser follows its target in local or world space.
/// </summary>
public enum ChaserTransformType
{
    World,
    Local,
}
