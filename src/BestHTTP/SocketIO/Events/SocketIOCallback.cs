/*
 * Same signature as SocketIOAckCallback, but a separate, non-interchangeable type.
 */
namespace BestHTTP.SocketIO.Events
{
    public delegate void SocketIOCallback(Socket socket, Packet packet, params object[] args);
}
