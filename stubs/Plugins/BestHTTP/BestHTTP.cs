// Stand-in for the BestHTTP classes that the enums, delegates and interfaces under src/BestHTTP name: declarations only, nothing calls them.
namespace BestHTTP
{
    /// <summary>
    /// Every type here is empty, whereas the BestHTTP ones carry members; they exist only to be
    /// named.
    /// </summary>
    public class HTTPRequest { }
    public class HTTPResponse { }
    public abstract class ConnectionBase { }
}

namespace BestHTTP.ServerSentEvents
{
    public class EventSource { }
    public sealed class Message { }
}

namespace BestHTTP.WebSocket
{
    public sealed class WebSocket { }
}

namespace BestHTTP.WebSocket.Frames
{
    public class WebSocketFrameReader { }
}

namespace BestHTTP.SocketIO
{
    public sealed class Socket { }
    public sealed class Packet { }
}

namespace BestHTTP.SignalR
{
    public sealed class Connection { }
    public enum TransportStates { }
}

namespace BestHTTP.SignalR.Authentication
{
    public interface IAuthenticationProvider { }
}

namespace BestHTTP.SignalR.Hubs
{
    public class Hub { }
}

namespace BestHTTP.SignalR.Messages
{
    public struct ClientMessage { }
    public sealed class MethodCallMessage { }
    public sealed class ResultMessage { }
    public sealed class FailureMessage { }
    public sealed class ProgressMessage { }
}

namespace BestHTTP.SignalR.Transports
{
    public abstract class TransportBase { }
}
