using UI.Dialogs;
using UnityEngine;

namespace Notifications
{
    /// <summary>
    /// Payload of NotificationType.ShowAlert; each field goes to the AlertDialog setter of the
    /// same name.
    /// </summary>
    public class ShowAlertNotificationParams
    {
        public string Title;
        public string Body;
        public TextAnchor TitleAlignment;
        public TextAnchor BodyAlignment;
        public AlertDialogType AlertType;
        public string PositiveButtonText;
        public string NegativeButtonText;
        public AlertCloseHandler CloseDelegate;
    }
}
