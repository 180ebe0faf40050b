/*
 * Callback passing the Connection that closed; it carries no reason.
 */
namespace BestHTTP.SignalR
{
    public delegate void OnClosedDelegate(Connection connection);
}
