using System.Collections.Generic;
using Object = UnityEngine.Object;

namespace SeltaRia.Core
{
    /// <summary>
    /// Delivers notifications to the handlers subscribed for their type, in subscription order.
    /// </summary>
    public class NotificationDispatcher : INotificationDispatcher
    {
        private readonly Dictionary<NotificationType, List<NotificationHandler>> _handlers =
            new Dictionary<NotificationType, List<NotificationHandler>>();

        public void subscribe(NotificationType notificationType, NotificationHandler handler)
        {
            List<NotificationHandler> handlers;
            if (!_handlers.TryGetValue(notificationType, out handlers))
            {
                handlers = new List<NotificationHandler>();
                _handlers.Add(notificationType, handlers);
            }
            handlers.Add(handler);
        }

        public void unsubscribe(NotificationType notificationType, NotificationHandler handler)
        {
            List<NotificationHandler> handlers;
            if (_handlers.TryGetValue(notificationType, out handlers))
                handlers.Remove(handler);
        }

        public void dispatch(NotificationType notificationType, object notificationParams = null)
        {
            List<NotificationHandler> handlers;
            if (!_handlers.TryGetValue(notificationType, out handlers))
                return;

            // A copy, since handlers often subscribe or unsubscribe (by closing a dialog) while
            // the notification is delivered.
            foreach (var handler in handlers.ToArray())
            {
                // The handler of a destroyed object that never unsubscribed (an OnDestroy that
                // hides DIBehaviour's) is dropped.
                var target = handler.Target as Object;
                if ((object)target != null && target == null)
                {
                    handlers.Remove(handler);
                    continue;
                }
                handler(notificationType, notificationParams);
            }
        }
    }
}
