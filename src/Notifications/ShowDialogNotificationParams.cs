using UI;

namespace Notifications
{
    /// <summary>
    /// Payload of NotificationType.ShowDialog.
    /// </summary>
    public class ShowDialogNotificationParams
    {
        public ViewName ViewName;
        public DialogCreationOptions Options;

        /// <summary>
        /// What the dialog gets in InitWithData. Get stores a single argument as itself, several as
        /// an object[] and none as null; callers that want the dialog to get an array (even of one
        /// element) assign it here.
        /// </summary>
        public object Data;

        public static ShowDialogNotificationParams Get(ViewName viewName,
            DialogCreationOptions options = DialogCreationOptions.None, params object[] data)
        {
            return new ShowDialogNotificationParams
            {
                ViewName = viewName,
                Options = options,
                Data = data == null || data.Length == 0 ? null : data.Length == 1 ? data[0] : data
            };
        }
    }
}
