/// <summary>
/// Lock states UNLOCKED 0, LOCKED 1 and KEEP_LOCKED 2.
/// </summary>
public enum TUTORIAL_PARAM_LOCK_STATE
{
	UNLOCKED,
	LOCKED,
	KEEP_LOCKED,
}
