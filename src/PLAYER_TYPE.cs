public enum PLAYER_TYPE
{
	/// <summary>
	/// FRIEND is 0, so a default-initialized value means a friend.
	/// </summary>
	FRIEND = 0,
	ENEMY,
	// The player side under the names other versions of the code use.
	PLAYER = FRIEND,
	USER = FRIEND,
}
