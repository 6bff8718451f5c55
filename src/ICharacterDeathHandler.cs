/// <summary>
/// Told by the character's status when the character dies.
/// </summary>
public interface ICharacterDeathHandler
{
    void OnCharacterDie(CharacterBase target);
}
