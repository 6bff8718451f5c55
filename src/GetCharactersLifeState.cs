/// <summary>
/// Whether BattleManager.GetCharacters lists living or dead characters.
/// </summary>
public enum GetCharactersLifeState
{
    Any,
    Alive,
    Dead,
}
