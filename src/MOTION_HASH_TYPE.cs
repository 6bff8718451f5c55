/// <summary>
/// Chooses NAME at 0 or TAG at 1 as the motion hash kind.
/// </summary>
public enum MOTION_HASH_TYPE
{
    NAME,
    TAG,
}
