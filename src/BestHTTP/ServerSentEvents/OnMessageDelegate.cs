/*
 * Same signature as OnEventDelegate, yet a distinct type, not interchangeable.
 */
namespace BestHTTP.ServerSentEvents
{
    public delegate void OnMessageDelegate(EventSource eventSource, Message message);
}
