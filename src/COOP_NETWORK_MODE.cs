/// <summary>
/// How a character's operations travel in co-op: not at all, sent from here, received from the
/// partner, or both ways.
/// </summary>
public enum COOP_NETWORK_MODE
{
	OFFLINE,
	SENDER,
	RECEIVER,
	INTERCOMMUNICATION
}
