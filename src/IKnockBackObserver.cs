/// <summary>
/// An IComponentInterface whose single call takes a CharacterCollisionInfo.
/// </summary>
public interface IKnockBackObserver : IComponentInterface
{
    void OnCharacterCollisionEnter( CharacterCollisionInfo info );
}
