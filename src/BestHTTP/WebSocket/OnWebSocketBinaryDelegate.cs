/*
 * Callback passing the WebSocket and a byte array payload to handlers.
 */
namespace BestHTTP.WebSocket
{
    public delegate void OnWebSocketBinaryDelegate(WebSocket webSocket, byte[] data);
}
