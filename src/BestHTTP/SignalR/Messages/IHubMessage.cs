/*
 * Hub messages expose a read-only ulong InvocationId for matching calls.
 */
namespace BestHTTP.SignalR.Messages
{
    public interface IHubMessage
    {
        ulong InvocationId { get; }
    }
}
