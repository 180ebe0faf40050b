namespace BestHTTP.SignalR
{
    /// <summary>
    /// State change callback delegate.
    /// </summary>
    public delegate void OnStateChanged(Connection connection, ConnectionStates oldState, ConnectionStates newState);
}
