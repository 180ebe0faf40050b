namespace BestHTTP
{
    /// <summary>
    /// To support WebSocket, server-side events, socket.io (or other protocols), we have to implement this interface on a class for proper work.
    /// </summary>
    public interface IProtocol
    {
        /// <summary>
        /// Read-only flag; implementers decide when the protocol counts as closed.
        /// </summary>
        bool IsClosed { get; }
        void HandleEvents();
    }
}
