namespace Ionic.Zip
{
    /// <summary>
    /// An enum that provides the various encryption algorithms supported by this
    /// library.
    /// </summary>
    public enum EncryptionAlgorithm
    {
        /// <summary>
        /// No encryption at all.
        /// </summary>
        None = 0,

        /// <summary>
        /// Traditional encryption used by Zip, also called "Zip 2.0 encryption".
        /// </summary>
        PkzipWeak,

        /// <summary>
        /// <b>Deprecated</b>. This flag is obsolete and no longer supported.
        /// Previously used to indicate AES encryption, which was not correctly
        /// implemented in any tool. Cannot be used in this version of the library.
        /// </summary>
        Unsupported = 4
    }
}
