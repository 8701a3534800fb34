/*
 * Callback that receives how an alert closed, plus an arbitrary payload object.
 */
namespace UI.Dialogs
{
    public delegate void AlertCloseHandler(AlertCloseResult result, object payload);
}
