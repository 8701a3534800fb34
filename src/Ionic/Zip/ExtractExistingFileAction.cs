namespace Ionic.Zip
{
    /// <summary>
    /// An enum that provides the various options that can be used with
    /// the ZipFile.ExtractExistingFile property.
    /// </summary>
    /// <seealso cref="ZipFile.ExtractExistingFile"/>
    public enum ExtractExistingFileAction 
    { 
        /// <summary>
        /// Throw an exception when extraction would overwrite an existing file.  (For
        /// this purpose, File.Exists() is used to test the existence of the file.) This
        /// is the default behavior for ZipFile.Extract().
        /// </summary>
        /// <seealso cref="ZipFile.ExtractExistingFile"/>
        Throw,

        /// <summary>
        /// When extraction would overwrite an existing file, overwrite the file silently.
        /// The overwrite will happen even if the target file is marked as ReadOnly.
        /// </summary>
        /// <seealso cref="ZipFile.ExtractExistingFile"/>
        OverwriteSilently, 

        /// <summary>
        /// When extraction would overwrite an existing file, don't overwrite the file,
        /// silently continue to extracting other files within the archive. 
        /// </summary>
        /// <seealso cref="ZipFile.ExtractExistingFile"/>
        DoNotOverwrite,

        /// <summary>
        /// When extraction would overwrite an existing file, invoke the ExtractEntry event,
        /// using an EventType of ZipProgressEventType.Extracting_ExtractEntryWouldOverwrite.
        /// In this way, the application can decide, on a file-by-file basis, whether to
        /// overwrite the file or not.
        /// </summary>
        /// <seealso cref="ZipFile.ExtractExistingFile"/>
        InvokeExtractProgressEvent,
    }
}
