public enum PLAYER_TYPE
{
	/// <summary>
	/// FRIEND is 0, so a default-initialized value means a friend.
	/// </summary>
	FRIEND = 0,
	ENEMY,
	// The player's side, as later files name it.
	PLAYER = FRIEND,
	USER = FRIEND,
}
