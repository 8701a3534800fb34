using System;

namespace Ionic.Zip
{
    /// <summary>
    /// Describes the type of timestamp contained in the extra field
    /// of a zip entry.
    /// </summary>
    /// <remarks>
    /// This enumeration has a FlagsAttribute attribute, because it is
    /// possible for a given ZipEntry to have more than one timestamp,
    /// encoded with different formats.
    /// </remarks>
    [Flags]
    public enum ZipEntryTimestamp
    {
        /// <summary>
        /// No timestamp type is recorded.
        /// </summary>
        None        = 0,
        /// <summary>
        /// The DOS format of the times.
        /// </summary>
        DOS         = 0x0001,
        /// <summary>
        /// The Windows format of the times.
        /// </summary>
        Windows     = 0x0002,
        /// <summary>
        /// The Unix format of the times.
        /// </summary>
        Unix        = 0x0004,
        
        /// <summary>
        /// Reserved for extended time format.
        /// </summary>
        InfoZip1      = 0x0008
    }
}
