namespace BestHTTP.Forms
{
    /// <summary>
    /// Client side form usage.
    /// </summary>
    public enum HTTPFormUsage
    {
        /// <summary>
        /// Automatic is first, hence zero and the value of an unset field.
        /// </summary>
        Automatic, 
        UrlEncoded, 
        Multipart, 
        RawJSon,
        Unity,
    }
}
