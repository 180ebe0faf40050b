/*
 * Acknowledgement callback with socket, packet and a variable argument array.
 */
namespace BestHTTP.SocketIO.Events
{
    public delegate void SocketIOAckCallback(Socket socket, Packet packet, params object[] args);
}
