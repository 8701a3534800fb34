/*
 * Names one of three file timestamps, atime, mtime or ctime, in that order.
 */
namespace Ionic
{
    internal enum WhichTime
    {
        atime,
        mtime,
        ctime
    }
}
