/*
 * Three deflate flavors; Store, first and zero, is the default value.
 */
namespace BestHTTP.Decompression.Zlib
{
    enum DeflateFlavor
    {
        Store,
        Fast,
        Slow
    }
}
