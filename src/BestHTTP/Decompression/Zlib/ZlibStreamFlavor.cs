/*
 * Stream formats with explicit values; zero matches no member of this enum.
 */
namespace BestHTTP.Decompression.Zlib
{
    enum ZlibStreamFlavor
    {
        ZLIB = 1950,
        DEFLATE = 1951,
        GZIP = 1952
    }
}
