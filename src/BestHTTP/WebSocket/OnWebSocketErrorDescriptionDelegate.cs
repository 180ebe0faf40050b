/*
 * Error callback passing a text reason instead of an Exception object.
 */
namespace BestHTTP.WebSocket
{
    public delegate void OnWebSocketErrorDescriptionDelegate(WebSocket webSocket, string reason);
}
