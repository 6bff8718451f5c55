/// <summary>
/// Lobby statuses with spaced values, from WATING 0 up to BATTLE_END 200.
/// </summary>
public enum UserLobbyStatus
{
	WATING           = 0,
	WAITING_FRIEND   = 10,
	APPLIED          = 20,
	CANCELD          = 30,
	PLAYING          = 100,
	BATTLE_END       = 200,
}
