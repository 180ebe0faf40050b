namespace BestHTTP
{
    /// <summary>
    /// Callback taking the HTTPRequest; it returns void, so it cannot cancel.
    /// </summary>
    public delegate void OnBeforeHeaderSendDelegate(BestHTTP.HTTPRequest req);
}
