/*
 * Error callback receiving the EventSource and an error text string.
 */
namespace  BestHTTP.ServerSentEvents
{
    public delegate void OnErrorDelegate(EventSource eventSource, string error);
}
