/// <summary>
/// CoopManager's states: connecting, choosing characters, fighting.
/// </summary>
public enum COOP_STATE
{
	NONE = -1,
	INIT,
	PLAYER_SELECT,
	BATTLE
}
