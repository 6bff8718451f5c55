/// <summary>
/// Petrified type with one value, DEFAULT at zero.
/// </summary>
public enum PETRIFIED_TYPE
{
    DEFAULT,
}
