namespace BestHTTP.SocketIO
{
    /// <summary>
    /// Implicit numbering: UnknownTransport is 0 and Custom is 6. Zero is thus a real error, so an
    /// unset field reads as UnknownTransport, not as no error.
    /// </summary>
    public enum SocketIOErrors
    {
        /// <summary>
        /// The server received a request for a transport it does not support.
        /// </summary>
        UnknownTransport,

        /// <summary>
        /// The server received a request for a session ID it does not recognize.
        /// </summary>
        UnknownSid,

        /// <summary>
        /// The server received a HANDSHAKE request with an unsupported method (e.g: not GET)
        /// </summary>
        BadHandshakeMethod,

        /// <summary>
        /// The server received bad request parameters (e.g: Socket.IO version)
        /// </summary>
        BadRequest,

        /// <summary>
        /// Unknown server error
        /// </summary>
        Internal,

        /// <summary>
        /// Closed by the client
        /// </summary>
        User,

        /// <summary>
        /// One of the event's callback is throws an exception
        /// </summary>
        Custom
    }
}
