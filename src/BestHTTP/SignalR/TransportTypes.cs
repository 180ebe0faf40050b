namespace BestHTTP.SignalR
{
    /// <summary>
    /// Known transport types.
    /// </summary>
    public enum TransportTypes
    {
        /// <summary>
        /// Same name as the SocketIO enum, other members; the namespace decides which.
        /// </summary>
        WebSocket,
        ServerSentEvents,
        LongPoll
    }
}
