using UnityEngine;

namespace SeltaRia.Core
{
    /// <summary>
    /// Base of the services a Subsystem adds to its object: Offline, Ready after initialize,
    /// Running after run (or later, through setStatus, for a service that needs time).
    /// </summary>
    public abstract class Service : MonoBehaviour, IService
    {
        private ServiceStatus _status = ServiceStatus.Offline;

        public bool IsPaused { get; set; }

        public virtual void initialize(INotificationDispatcher notificationDispatcher)
        {
            setStatus(ServiceStatus.Ready);
        }

        public virtual void run()
        {
            setStatus(ServiceStatus.Running);
        }

        public virtual void pause(bool paused)
        {
            IsPaused = paused;
        }

        public ServiceStatus getStatus()
        {
            return _status;
        }

        protected void setStatus(ServiceStatus status)
        {
            _status = status;
        }
    }
}
