namespace BestHTTP
{
    /// <summary>
    /// Retry causes; None is first and zero, so default means None.
    /// </summary>
    enum RetryCauses
    {
        None,
        Reconnect,
        Authenticate,
        ProxyAuthenticate
    }
}
