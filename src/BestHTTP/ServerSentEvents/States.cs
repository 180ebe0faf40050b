namespace BestHTTP.ServerSentEvents
{
    /// <summary>
    /// EventSource lifecycle states; Initial is zero, the default value.
    /// </summary>
    public enum States
    {
        Initial,
        Connecting,
        Open,
        Retrying,
        Closing,
        Closed
    }
}
