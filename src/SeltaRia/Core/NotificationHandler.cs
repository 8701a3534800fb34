/*
 * Handler called with a notification type and optional parameters, which are null by default.
 */
using Object = UnityEngine.Object;

namespace SeltaRia.Core
{
    public delegate void NotificationHandler(NotificationType notificationType,
                                             object notificationParams = null);
}
