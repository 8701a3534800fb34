namespace Ionic.Zlib
{
    // Flavors of Deflate operation
    internal enum DeflateFlavor
    {
        /// <summary>
        /// Store is 0, the default. Fast is 1 and Slow is 2.
        /// </summary>
        Store,
        Fast,
        Slow
    }
}
