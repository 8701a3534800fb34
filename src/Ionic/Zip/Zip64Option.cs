using System.Text;

namespace Ionic.Zip
{
    /// <summary>
    /// An enum representing the values on a three-way toggle switch for
    /// the ZIP64 extension for the zip archive. 
    /// This enum is not used in the ZipFile.SaveProgress event.
    /// </summary>
    /// 
    /// <remarks>
    /// <para>
    /// The ZIP64 extension is a set of additions to the ZIP file format that
    /// enable zip archives larger than 0xFFFFFFFF bytes in size, or with any
    /// file entry larger than 0xFFFFFFFF bytes in size, or with greater than
    /// 0xFFFF (65,536) entries in the archive.
    /// </para>
    /// </remarks>
    /// 
    /// <seealso cref="Ionic.Zip.ZipFile.UseZip64WhenSaving"/>
    /// <seealso cref="Ionic.Zip.ZipFile.Zip64"/>
    /// <seealso cref="Ionic.Zip.ZipOutputStream.EnableZip64"/>
    public enum Zip64Option
    {
        /// <summary>
        /// Default situation.  
        /// <para>
        /// For ZipFile, Default means "Never".  If you add an entry that would
        /// cause the zip to exceed the 32bit limit, the library will throw a
        /// ZipException. To allow Zip64 extensions when required, set
        /// UseZip64WhenSaving to <c>Zip64Option.AsNecessary</c>.
        /// </para>
        /// 
        /// <para>
        /// For ZipOutputStream, Default means "UseZip64IfPossible", because
        /// ZipOutputStream cannot know the length of the stream that is being
        /// written out to the zip file, until all the data is written.  Therefore
        /// in a case where the length of the output zip is larger than 4294967295
        /// bytes, and EnableZip64 is left with the default value, the library
        /// automatically sets EnableZip64 to true.
        /// </para>
        /// </summary>
        Default = 0,

        /// <summary>
        /// Indicates that the Zip64 extension should never be used.  If it is
        /// <c>ZipFile.Save()</c>, or <c>ZipOutputStream.Close()</c>, throws
        /// an exception in the case where the zip archive would need to use the
        /// extension.
        /// </summary>
        Never = 0,

        /// <summary>
        /// Indicates that the Zip64 extension should be used when required, such
        /// as when a single entry exceeds 0xffffffff bytes in size, or when the
        /// archive as a whole exceeds 0xffffffff bytes in size, or when the
        /// entry-count exceeds 65535.
        /// </summary>
        AsNecessary = 1,

        /// <summary>
        /// Indicates that the Zip64 extension should be used on all entries in
        /// the zip archive, even when they are smaller than 0xffffffff bytes in
        /// length.  Note that for ZipFile, this setting applies only at the 
        /// time of the Save() operation.
        /// </summary>
        /// 
        /// <example>
        /// This example shows how to use this property when creating a potentially very large zip file.
        /// <code lang="C#">
        /// using (var zip = new ZipFile(Encoding.UTF8))
        /// {
        ///     zip.UseZip64WhenSaving = Zip64Option.Always;
        ///     zip.ForceNoCompression = true;
        ///     zip.BufferSize = 65536*8;
        ///     zip.SaveProgress += this.zip1_SaveProgress;
        ///     zip.AddDirectory(directoryToZip, ""); 
        ///     zip.Save(_writestream);
        /// }
        /// </code>
        /// <code lang="VB">
        ///  Using zip As New ZipFile
        ///      zip.UseZip64WhenSaving = Zip64Option.Always
        ///      zip.ForceNoCompression = True
        ///      zip.BufferSize = 65536*8
        ///      AddHandler zip.SaveProgress, AddressOf Me.zip1_SaveProgress
        ///      zip.AddDirectory(directoryToZip, "") 
        ///      zip.Save(_writestream)
        ///  End Using
        /// </code>
        /// </example>
        Always = 2
    }
}
