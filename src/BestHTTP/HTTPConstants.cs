using UnityEngine;

namespace BestHTTP
{
    /// <summary>
    /// Current state of the connection to the server.
    /// </summary>
    internal enum HTTPConnectionStates
    {
        /// <summary>
        /// Initial is 0, the value a new connection state starts with.
        /// </summary>
        Initial,
        Processing,
        Redirected,
        Upgraded,
        WaitForProtocolShutdown,
        WaitForRecycle,
        Free,
        Closed
    }

    /// <summary>
    /// Suppored HTTP Methods
    /// </summary>
    public enum HTTPMethods
    {
        /// <summary>
        /// Get is 0, so an unset method means GET.
        /// </summary>
        Get,
        Head,
        Post,
        Put,
        Delete,
        Patch
    }

    /// <summary>
    /// Supported HTTP protocols
    /// </summary>
    internal enum SupportedProtocols
    {
        HTTP,
        WebSocket
    }
}
