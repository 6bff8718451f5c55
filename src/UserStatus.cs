/// <summary>
/// How far the user is with a sub quest, as the server's user number says; NOW_ACHIEVED is the
/// battle that has just achieved it.
/// </summary>
public enum UserStatus
{
	NOT_ACHIEVED,
	ACHIEVED,
	NOW_ACHIEVED,
}
