namespace BestHTTP.SignalR.Hubs
{
    /// <summary>
    /// Called when the server invoke a method.
    /// </summary>
    public delegate void OnMethodCallDelegate(Hub hub, string method, params object[] args);
}
