using Object = UnityEngine.Object;

namespace SeltaRia.Core
{

    /// <summary>
    /// Диспетчер оповещений.
    /// </summary>
    public interface INotificationDispatcher
    {
        /// <summary>
        /// Handlers get their parameters as an object, which is null when dispatch is called
        /// without them, so handlers must accept null.
        /// </summary>
        void subscribe(NotificationType notificationType, NotificationHandler handler);

        /// <summary>
        /// Pass the same handler that was subscribed for this type.
        /// </summary>
        void unsubscribe(NotificationType notificationType, NotificationHandler handler);

        /// <summary>
        /// Разослать оповещение указанного типа.
        /// </summary>
        /// <param name="notificationType">Тип разосылаемого оповещения</param>
        /// <param name="notificationParams">Параметры оповещения.</param>
        void dispatch(NotificationType notificationType, object notificationParams = null);
    }
}
