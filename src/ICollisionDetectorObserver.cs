/// <summary>
/// Told by the CollisionDetector of each new collision of its character.
/// </summary>
public interface ICollisionDetectorObserver
{
    void OnCollisionDetected(CollisionDetector detector, CharacterCollisionInfo info);
}
