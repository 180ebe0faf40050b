/*
 * Selects direction: Compress is zero and the default, Decompress is one.
 */
namespace BestHTTP.Decompression.Zlib
{
    public enum CompressionMode
    {
        Compress = 0,
        Decompress = 1,
    }
}
