namespace Ionic.Zip
{
    /// <summary>
    /// The compression method for compressing entries in the zip file. 
    /// </summary>
    public enum CompressionMethod
    {
        /// <summary>The compression method for uncompressed entries in a zip file.</summary>
        None= 0,
        // Currently, DotNetZip supports only the Deflate compression method. 
        /// <summary>The Deflate compression method; the default and preferred method.</summary>
        Deflate= 0x08,
    }
}
