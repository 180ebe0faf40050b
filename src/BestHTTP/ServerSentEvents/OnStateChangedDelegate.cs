namespace BestHTTP.ServerSentEvents
{
    /// <summary>
    /// Reports an EventSource transition, passing both old and new States.
    /// </summary>
    public delegate void OnStateChangedDelegate(EventSource eventSource, States oldState, States newState);
}
