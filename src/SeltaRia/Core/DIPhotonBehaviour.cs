namespace SeltaRia.Core
{
    /// <summary>
    /// DIBehaviour for objects that need PUN's photonView.
    /// </summary>
    public class DIPhotonBehaviour : Photon.MonoBehaviour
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
    }
}
