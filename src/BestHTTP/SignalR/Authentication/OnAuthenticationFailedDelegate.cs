namespace BestHTTP.SignalR.Authentication
{
    /// <summary>
    /// Failure callback giving the authentication provider and a reason text.
    /// </summary>
    public delegate void OnAuthenticationFailedDelegate(IAuthenticationProvider provider, string reason);
}
