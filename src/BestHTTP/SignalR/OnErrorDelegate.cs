/*
 * Error callback passing the Connection and an error text string.
 */
namespace BestHTTP.SignalR
{
    public delegate void OnErrorDelegate(Connection connection, string error);
}
