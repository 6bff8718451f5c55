/// <summary>
/// Lobby character selection states; MAX_NUM is 4, one past SUB at 3.
/// </summary>
public enum LOBBY_CHARACTER_SELECT_STATUS
{
	ERROR = 0,
	NON_SELECT,
	MAIN,
	SUB,
	MAX_NUM,
}
