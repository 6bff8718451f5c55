/// <summary>
/// What a trajectory does where it meets an object.
/// </summary>
public enum AttackReflectionType
{
    Stop,
    Reflection,
    GoingThrough,
}
