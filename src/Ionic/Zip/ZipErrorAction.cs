namespace Ionic.Zip
{
    /// <summary>
    /// An enum that provides the various options that can be used with the
    /// ZipFile.ZipErrorAction property.
    /// </summary>
    /// <seealso cref="ZipFile.ZipErrorAction"/>
    /// <seealso cref="Ionic.Zip.ZipFile.ZipError"/>
    public enum ZipErrorAction { 

        /// <summary>
        /// Throw an exception when an error occurs during zip operations. This is the default
        /// behavior. To retry or handle differently, the application can set <c>ZipFile.ZipError</c>
        /// and then call a <c>Save()</c> method; errors will then result in the ZipError
        /// event being raised.
        /// </summary>
        Throw,

        /// <summary>
        /// When an error occurs during zip operations, the entry in which the error occurred is
        /// skipped, and the zip operation continues.
        /// </summary>
        Skip,

        /// <summary>
        /// When an error occurs during zip operations, the error is ignored and the zip operation
        /// continues.  The difference between <c>Skip</c> and <c>Retry</c> is that <c>Retry</c>
        /// assumes the event handler or code has retried the entry that generated the exception; 
        /// in <c>Skip</c>, the entry is skipped.  The <c>Retry</c> option is useful only with the 
        /// ZipError event.
        /// </summary>
        Retry, 

        /// <summary>
        /// When an error occurs during zip operations, the ZipError event is invoked. If there is
        /// no event handler registered for the ZipError event, the Throw behavior results.  When
        /// using the ZipError event, code can choose to skip the entry, retry the entry, or throw
        /// an exception.
        /// </summary>
        InvokeErrorEvent
    }
}
