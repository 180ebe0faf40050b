namespace BestHTTP
{
    /// <summary>
    /// Progress callback.
    /// </summary>
    public delegate void OnUploadProgressDelegate(HTTPRequest originalRequest, long uploaded, long uploadLength);
}
