using UnityEngine;

namespace SeltaRia.Core
{
    /// <summary>
    /// MonoBehaviour with [Inject] fields and notifications. Set-up that needs the services goes
    /// into onAppInitialized, which runs once the app is up.
    /// </summary>
    public class DIBehaviour : MonoBehaviour
    {
        // Made in Awake, so a copy made by Instantiate never shares the original's subscriptions.
        private DIBehaviourLink _link;

        protected virtual void Awake()
        {
            _link = new DIBehaviourLink();
            _link.awake(this, onAppInitialized);
        }

        protected virtual void onAppInitialized()
        {
        }

        protected virtual void OnDestroy()
        {
            _link?.destroy();
        }

        /// <summary>
        /// The subscription lasts until this object is destroyed.
        /// </summary>
        protected void subscribe(NotificationType notificationType, NotificationHandler handler)
        {
            _link.subscribe(notificationType, handler);
        }

        protected void dispatch(NotificationType notificationType, object notificationParams = null)
        {
            _link.dispatch(notificationType, notificationParams);
        }

        protected void dispatch(NotificationType notificationType, params object[] notificationParams)
        {
            _link.dispatchAll(notificationType, notificationParams);
        }

        /// <summary>
        /// Blocks the UI until the matching endBlockingOperation; the names only label the calls.
        /// </summary>
        protected void startBlockingOperation(string operationName)
        {
            _link.dispatch(NotificationType.UIBlockingOperationStart, operationName);
        }

        protected void endBlockingOperation(string operationName)
        {
            _link.dispatch(NotificationType.UIBlockingOperationEnd, operationName);
        }
    }
}
