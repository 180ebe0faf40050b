/*
 * Close callback carrying a 16-bit unsigned code and message text.
 */
using System;

namespace BestHTTP.WebSocket
{
    public delegate void OnWebSocketClosedDelegate(WebSocket webSocket, UInt16 code, string message);
}
