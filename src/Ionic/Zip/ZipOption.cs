using System;

namespace Ionic.Zip
{
    /// <summary>
    /// A three-way toggle switch, used to indicate compression options during
    /// certain zip operations.
    /// </summary>
    ///
    /// <remarks>
    /// <para>
    /// The <see cref="Ionic.Zip.ZipOption"/> type is a "nullable Boolean"
    /// - it can take on a value of <c>True</c>, <c>False</c>, or the value
    /// "default". 
    /// </para>
    /// </remarks>
    public enum ZipOption
    {
        /// <summary>
        /// The Default value; can mean "use the default" or it can indicate
        /// "never use the option". 
        /// </summary>
        Default = 0,
        /// <summary>
        /// Same as Default, except explicitly indicates "never used".
        /// </summary>
        Never = 0,
        /// <summary>
        /// Indicates the option should be used, if applicable. 
        /// </summary>
        AsNecessary = 1,
        /// <summary>
        /// Indicates the option should be used whenever possible.
        /// </summary>
        Always = 2,
    }
}
