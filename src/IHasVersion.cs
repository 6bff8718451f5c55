/// <summary>
/// Exposes a read-only integer version on the implementing object.
/// </summary>
public interface IHasVersion
{
    int version { get; }
}
