/*
 * Alert outcome: Positive is zero and the default, Negative is one.
 */
namespace UI.Dialogs
{
    public enum AlertCloseResult
    {
        Positive,
        Negative
    }
}
