using System;

namespace BestHTTP
{
    /// <summary>
    /// Opportunity to take action before a redirection request is sent.
    /// </summary>
    public delegate bool OnBeforeRedirectionDelegate(HTTPRequest originalRequest, HTTPResponse response, Uri redirectUri);
}
