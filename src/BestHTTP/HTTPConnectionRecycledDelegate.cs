namespace BestHTTP
{
    /// <summary>
    /// This last callback of a connection, it's called after an internal FinalCleanup.
    /// </summary>
    internal delegate void HTTPConnectionRecycledDelegate(ConnectionBase conn);
}
