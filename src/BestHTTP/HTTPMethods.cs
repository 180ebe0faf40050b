namespace BestHTTP
{
    /// <summary>
    /// Supported method for a HTTP request.
    /// </summary>
    public enum HTTPMethods : byte
    {
        /// <summary>
        /// Stored as one byte; Get is 0 and Merge is 6.
        /// </summary>
        Get = 0,
        Head,
        Post,
        Put,
        Delete,
        Patch,
        Merge
    }
}
