/*
 * Callback receiving the EventSource and a Message; it returns nothing.
 */
namespace BestHTTP.ServerSentEvents
{
    public delegate void OnEventDelegate(EventSource eventSource, Message message);
}
