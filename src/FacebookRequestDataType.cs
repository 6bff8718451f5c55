/// <summary>
/// Kind of a Facebook request entry, as the server's type number says.
/// </summary>
public enum FacebookRequestDataType
{
	UNKNOWN,
	REQUEST,
	PRESENT,
	PRESENT_FROM_REQUEST,
}
