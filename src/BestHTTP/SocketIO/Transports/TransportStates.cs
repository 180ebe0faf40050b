/*
 * Transport states; Connecting is zero, so it is the default.
 */
namespace BestHTTP.SocketIO.Transports
{
    public enum TransportStates
    {
        Connecting,
        Opening,
        Open,

        Closed,
        Paused
    }
}
