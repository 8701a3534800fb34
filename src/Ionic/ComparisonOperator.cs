/*
 * Comparison operators, each tagged through DescriptionAttribute with its symbol text, such as
 * ">=" for GreaterThanOrEqualTo.
 */
using System.ComponentModel;

namespace Ionic
{
    internal enum ComparisonOperator
    {
        [Description(">")]
        GreaterThan,
        [Description(">=")]
        GreaterThanOrEqualTo,
        [Description("<")]
        LesserThan,
        [Description("<=")]
        LesserThanOrEqualTo,
        [Description("=")]
        EqualTo,
        [Description("!=")]
        NotEqualTo,
    }
}
