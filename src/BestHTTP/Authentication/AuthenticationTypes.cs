/*
 * Names the authentication schemes; Unknown is zero, the default value.
 */
namespace BestHTTP.Authentication
{
    public enum AuthenticationTypes
    {
        Unknown = 0,
        Basic,
        Digest
    }
}
