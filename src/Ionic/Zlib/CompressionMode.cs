namespace Ionic.Zlib
{
    /// <summary>
    /// An enum for the direction of the <c>DeflateStream</c> object.
    /// </summary>
    public enum CompressionMode
    {
        /// <summary>
        /// Used to indicate that the <c>DeflateStream</c> should be used for compression.
        /// </summary>
        Compress,

        /// <summary>
        /// Used to indicate that the <c>DeflateStream</c> should be used for decompression.
        /// </summary>
        Decompress,
    }
}
