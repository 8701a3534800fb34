/*
 * Zlib, raw deflate or gzip framing; each value is the number of the RFC that defines that format.
 */
namespace Ionic.Zlib
{
    internal enum ZlibStreamFlavor { ZLIB = 1950, DEFLATE = 1951, GZIP = 1952 }
}
