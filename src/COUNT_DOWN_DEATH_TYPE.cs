/// <summary>
/// Kind of a count-down death.
/// </summary>
public enum COUNT_DOWN_DEATH_TYPE
{
    DEFAULT,
}
