/// <summary>
/// Marks the interfaces that a character's components implement, so they can be found with
/// GetComponents(typeof(...)).
/// </summary>
public interface IComponentInterface
{
}
