namespace Notifications
{
    /// <summary>
    /// Payload of NotificationType.CloseDialog: closes the last open dialog of the view.
    /// </summary>
    public class CloseDialogNotificationParams
    {
        public ViewName ViewName;
        public bool Instant;

        public static CloseDialogNotificationParams Get(ViewName viewName, bool instant = false)
        {
            return new CloseDialogNotificationParams { ViewName = viewName, Instant = instant };
        }
    }
}
