/*
 * Callback returning bool, so the handler can answer whether to retry.
 */
namespace BestHTTP.ServerSentEvents
{
    public delegate bool OnRetryDelegate(EventSource eventSource);
}
