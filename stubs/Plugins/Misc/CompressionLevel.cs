// Stand-in for DotNetZip's Ionic.Zlib.CompressionLevel: the compression levels.
namespace Ionic.Zlib
{
    public enum CompressionLevel { }
}
