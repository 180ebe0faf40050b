/*
 * Callback passing only the WebSocket, with no further arguments at all.
 */
namespace BestHTTP.WebSocket
{
    public delegate void OnWebSocketOpenDelegate(WebSocket webSocket);
}
