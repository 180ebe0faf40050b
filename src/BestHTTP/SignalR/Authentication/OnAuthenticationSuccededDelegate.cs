namespace BestHTTP.SignalR.Authentication
{
    /// <summary>
    /// Success callback that passes only the authentication provider, nothing more.
    /// </summary>
    public delegate void OnAuthenticationSuccededDelegate(IAuthenticationProvider provider);
}
