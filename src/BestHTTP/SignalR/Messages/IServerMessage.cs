/*
 * Server message contract: report a MessageTypes value, parse raw data.
 */
namespace BestHTTP.SignalR.Messages
{
    public interface IServerMessage
    {
        MessageTypes Type { get; }
        
        void Parse(object data);
    }
}
