namespace Ionic.Zip
{
    /// <summary>
    /// Describes the source of a zip entry.
    /// </summary>
    public enum ZipEntrySource
    {
        /// <summary> 
        /// Default value.  Invalid on a bonafide ZipEntry.
        /// </summary>
        None= 0,
        /// <summary>
        /// The sources follow None in order, from FileSystem at 1 to ZipOutputStream at 6.
        /// </summary>
        FileSystem,
        Stream,
        ZipFile,
        WriteDelegate,
        JitStream,
        ZipOutputStream,
    }
}
