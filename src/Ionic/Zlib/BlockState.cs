namespace Ionic.Zlib
{
    /// <summary>
    /// NeedMore is 0. The states run in order up to FinishDone at 3.
    /// </summary>
    internal enum BlockState
    {
        NeedMore = 0,     // block not completed, need more input or more output
        BlockDone,        // block flush performed
        FinishStarted,    // finish started, need only more output at next deflate
        FinishDone        // finish done, accept no more input or output
    }
}
