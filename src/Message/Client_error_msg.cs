namespace Message {
	/// <summary>
	/// Messages of the errors the client finds itself (no answer, timeout), not sent by the server.
	/// </summary>
	public enum Client_error_msg {
		ERR_UNKNOWN,
		ERR_UNCONNECTED,
		ERR_CONNECTION_TIMEOUT,
	}
}
