namespace BestHTTP
{
    /// <summary>
    /// Progress callback.
    /// </summary>
    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, long downloaded, long downloadLength);
}
