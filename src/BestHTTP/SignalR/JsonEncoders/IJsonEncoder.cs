using System.Collections.Generic;

namespace BestHTTP.SignalR.JsonEncoders
{
    /// <summary>
    /// Custom decoders can implement this interface to help the Connection and the Hub to deserialize messages and encode custom types.
    /// </summary>
    public interface IJsonEncoder
    {
        string Encode(object obj);

        /// <summary>
        /// Decoding yields a string-keyed dictionary, so messages are read by key, untyped.
        /// </summary>
        IDictionary<string, object> DecodeMessage(string json);
    }
}
