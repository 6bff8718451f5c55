/// <summary>
/// Kind of a character resource: a monster, or a human-shaped character.
/// </summary>
public enum CharacterType
{
    Monster,
    Human,
    UndeadKnight,
    FriendlyHuman,
}
