/*
 * Callback that passes only the EventSource, with no extra data.
 */
namespace BestHTTP.ServerSentEvents
{
    public delegate void OnGeneralEventDelegate(EventSource eventSource);
}
