/// <summary>
/// When a sub quest is shown, as the server's view number says.
/// </summary>
public enum ViewStatus
{
	ALWAYS_VISIBLE,
	INVISIBLE_UNTIL_ACHIEVED,
}
