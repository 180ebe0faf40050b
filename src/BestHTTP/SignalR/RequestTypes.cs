namespace BestHTTP.SignalR
{
    /// <summary>
    /// HTTP request types used in the communication to know when a request has been sent.
    /// </summary>
    public enum RequestTypes
    {
        /// <summary>
        /// Negotiate is 0; declared order runs up to Ping at 7.
        /// </summary>
        Negotiate,
        Connect,
        Start,
        Poll,
        Send,
        Reconnect,
        Abort,
        Ping
    }
}
