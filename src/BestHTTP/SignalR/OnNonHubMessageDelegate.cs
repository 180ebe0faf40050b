namespace BestHTTP.SignalR
{
    /// <summary>
    /// Callback for non-hub messages.
    /// </summary>
    public delegate void OnNonHubMessageDelegate(Connection connection, object data);
}
