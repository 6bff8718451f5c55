/// <summary>
/// Three plain values used as a mode selector; no logic is attached here.
/// </summary>
public enum GOUSEI_MODE
{
    ENHANCE,
    EVOLVE,
    POWERUP,
}
