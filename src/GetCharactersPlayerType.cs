/// <summary>
/// Which characters BattleManager.GetCharacters lists, by player and reserve.
/// </summary>
public enum GetCharactersPlayerType
{
    Any,
    Player,
    NonPlayer,
    NonReservePlayer,
    ReservePlayer,
    NonReserveCharacter,
}
