/*
 * Log thresholds ordered by byte value, All lowest and None highest.
 */
namespace BestHTTP.Logger
{
    public enum Loglevels : byte
    {
        All = 0,
        Information,
        Warning,
        Error,
        Exception,
        None
    }
}
