namespace BestHTTP
{
    /// <summary>
    /// Known protocols.
    /// </summary>
    public enum SupportedProtocols
    {
        /// <summary>
        /// Unknown is zero, so an unset protocol field reads as Unknown.
        /// </summary>
        Unknown,
        HTTP,
        WebSocket,
        ServerSentEvents
    }
}
