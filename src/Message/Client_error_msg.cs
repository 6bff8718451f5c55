namespace Message {
	/// <summary>
	/// Errors found by the client itself (no answer, no network), not sent by the server.
	/// </summary>
	public enum Client_error_msg {
		ERR_UNKNOWN = 0,
		ERR_CONNECTION_TIMEOUT = 1,
		ERR_UNCONNECTED = 2,
	}
}
