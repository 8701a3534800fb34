namespace Ionic.Zlib
{
    /// <summary>
    /// A bunch of constants used in the Zlib interface.
    /// </summary>
    public enum FlushType
    {
        /// <summary>
        /// Values rise from None at 0 to Finish at 4. Keep this order.
        /// </summary>
        None = 0,
        Partial,
        Sync,
        Full,
        Finish,
    }
}
