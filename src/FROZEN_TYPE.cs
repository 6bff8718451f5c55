/// <summary>
/// Kind of a freeze.
/// </summary>
public enum FROZEN_TYPE
{
    DEFAULT,
}
