/*
 * Callback passing only the Connection, with no further arguments given.
 */
namespace BestHTTP.SignalR
{
    public delegate void OnConnectedDelegate(Connection connection);
}
