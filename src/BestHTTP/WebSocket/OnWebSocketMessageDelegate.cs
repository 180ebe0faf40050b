/*
 * Text callback passing the WebSocket and a string message to handlers.
 */
namespace BestHTTP.WebSocket
{
    public delegate void OnWebSocketMessageDelegate(WebSocket webSocket, string message);
}
