namespace BestHTTP.SocketIO.Transports
{
    /// <summary>
    /// Known transport types.
    /// </summary>
    public enum TransportTypes
    {
        /// <summary>
        /// Polling is 0, so an unset transport field means Polling.
        /// </summary>
        Polling,
        WebSocket
    }
}
