/// <summary>
/// Which side BattleManager.GetCharacters lists.
/// </summary>
public enum GetCharactersTeamType
{
    Any,
    Friend,
    Enemy,
}
