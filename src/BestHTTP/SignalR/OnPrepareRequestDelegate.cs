namespace BestHTTP.SignalR
{
    /// <summary>
    /// Called whenever a request about to send to the server.
    /// </summary>
    public delegate void OnPrepareRequestDelegate(Connection connection, HTTPRequest req, RequestTypes type);
}
