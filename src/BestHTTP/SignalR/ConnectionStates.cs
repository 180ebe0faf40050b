namespace BestHTTP.SignalR
{
    /// <summary>
    /// Possible connection states.
    /// </summary>
    public enum ConnectionStates
    {
        /// <summary>
        /// Connection sits in this state until StartConnection() is called.
        /// </summary>
        Initial, 
        
        /// <summary>
        /// Implicit numbering: Initial 0, Authenticating 1, up to Closed 6. Inserting a member
        /// shifts every later value, so any stored or compared numbers change.
        /// </summary>
        Authenticating, 
        
        /// <summary>
        /// Negotiating with the server.
        /// </summary>
        Negotiating,

        /// <summary>
        /// Trying to connect.
        /// </summary>
        Connecting,
        
        /// <summary>
        /// Connected and communicating with the server.
        /// </summary>
        Connected,
        
        /// <summary>
        /// Reconnecting. For more information see: http://blogs.msdn.com/b/webdev/archive/2013/04/29/introducing-automatic-connection-management-with-signalr-2-0.aspx
        /// </summary>
        Reconnecting,
        
        /// <summary>
        /// Closed. No further communication can happen.
        /// </summary>
        Closed
    }
}
