namespace BestHTTP
{
    /// <summary>
    /// Callback given the original request and its HTTPResponse; returns nothing.
    /// </summary>
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);
}
