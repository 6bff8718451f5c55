/// <summary>
/// Stun type with one value, DEFAULT at zero.
/// </summary>
public enum STUN_TYPE
{
    DEFAULT,
}
