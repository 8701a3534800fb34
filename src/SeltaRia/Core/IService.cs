/*
 * Service lifecycle contract: initialize with a notification dispatcher, run, pause, and report a
 * ServiceStatus.
 */
namespace SeltaRia.Core
{
    public interface IService
    {
        bool IsPaused { get; set; }

        void initialize(INotificationDispatcher notificationDispatcher);

        void run();

        void pause(bool paused);

        ServiceStatus getStatus();
    }
}
