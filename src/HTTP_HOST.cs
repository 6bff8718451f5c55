/// <summary>
/// Which row of the host tables in HTTP and HTTPRequest2 the game talks to; the order is the
/// order of those tables.
/// </summary>
public enum HTTP_HOST
{
	LOCAL,
	IETEST,
	NODE_LOCAL,
	NODE_STAGING,
	PRODUCTION,
	APPSTORE_PREPRO,
	PERFORMANCE,
	US_LOCAL,
	US_PRODUCTION,
}
