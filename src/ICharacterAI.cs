/// <summary>
/// A character's AI; CharacterBase.PlayAI calls Play once a turn.
/// </summary>
public interface ICharacterAI
{
    void Play();
}
