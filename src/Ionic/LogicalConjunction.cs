/*
 * Conjunction kinds for joining conditions, with NONE as zero and the default.
 */
namespace Ionic
{
    internal enum LogicalConjunction
    {
        NONE,
        AND,
        OR,
        XOR,
    }
}
