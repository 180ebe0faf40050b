using BestHTTP.SignalR.Messages;

namespace BestHTTP.SignalR.Hubs
{
    /// <summary>
    /// Hub interface to hide plugin functions.
    /// </summary>
    public interface IHub
    {
        Connection Connection { get; set; }

        bool Call(ClientMessage msg);
        /// <summary>
        /// Takes a ulong, the same type as IHubMessage.InvocationId.
        /// </summary>
        bool HasSentMessageId(ulong id);

        void Close();

        void OnMethod(MethodCallMessage msg);
        void OnMessage(IServerMessage msg);
    }
}
