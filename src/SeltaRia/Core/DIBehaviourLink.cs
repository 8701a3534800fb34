using System;
using System.Collections.Generic;

namespace SeltaRia.Core
{
    /// <summary>
    /// What DIBehaviour and DIPhotonBehaviour share (they have different Unity bases): injection,
    /// the app-initialized call, and the subscriptions dropped when the owner is destroyed.
    /// </summary>
    internal sealed class DIBehaviourLink
    {
        private readonly List<KeyValuePair<NotificationType, NotificationHandler>> _subscriptions =
            new List<KeyValuePair<NotificationType, NotificationHandler>>();

        private Action _onAppInitialized;

        private static INotificationDispatcher Dispatcher =>
            (INotificationDispatcher)DIContainer.Resolve(typeof(INotificationDispatcher));

        /// <summary>
        /// Injects the owner, then calls onAppInitialized at once when the app is up, else when it
        /// comes up.
        /// </summary>
        public void awake(object owner, Action onAppInitialized)
        {
            DIContainer.Inject(owner);

            if (DIContainer.IsAppInitialized)
            {
                onAppInitialized();
                return;
            }

            _onAppInitialized = onAppInitialized;
            DIContainer.AppInitialized += appInitialized;
        }

        public void subscribe(NotificationType notificationType, NotificationHandler handler)
        {
            _subscriptions.Add(new KeyValuePair<NotificationType, NotificationHandler>(notificationType, handler));
            Dispatcher.subscribe(notificationType, handler);
        }

        public void dispatch(NotificationType notificationType, object notificationParams)
        {
            Dispatcher.dispatch(notificationType, notificationParams);
        }

        /// <summary>
        /// Several arguments reach the handlers as one object[]; none (or a null array) as null.
        /// </summary>
        public void dispatchAll(NotificationType notificationType, object[] notificationParams)
        {
            dispatch(notificationType, notificationParams == null || notificationParams.Length == 0 ? null : notificationParams);
        }

        /// <summary>
        /// Drops the subscriptions and a pending app-initialized call.
        /// </summary>
        public void destroy()
        {
            DIContainer.AppInitialized -= appInitialized;
            _onAppInitialized = null;

            var dispatcher = Dispatcher;
            if (dispatcher != null)
            {
                foreach (var subscription in _subscriptions)
                    dispatcher.unsubscribe(subscription.Key, subscription.Value);
            }
            _subscriptions.Clear();
        }

        private void appInitialized()
        {
            DIContainer.AppInitialized -= appInitialized;
            var onAppInitialized = _onAppInitialized;
            _onAppInitialized = null;
            onAppInitialized?.Invoke();
        }
    }
}
