/// <summary>
/// Told when a weapon attack motion starts and ends.
/// </summary>
public interface ICharacterAttackMotionHandler
{
    void OnCharacterAttackMotionStarting();
    void OnCharacterAttackMotionEnded();
}
