using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SeltaRia.Core
{
    /// <summary>
    /// Base of a group of services; subclasses fill _services in Awake. The status follows the
    /// services: Ready once all are initialized, Running once all run.
    /// </summary>
    public abstract class Subsystem : MonoBehaviour, ISubsystem
    {
        protected List<IService> _services = new List<IService>();

        private SubsystemStatus _status = SubsystemStatus.Offline;

        public bool IsPaused { get; set; }

        public virtual void initialize(INotificationDispatcher notificationsDispatcher)
        {
            _status = SubsystemStatus.NotReady;
            foreach (var service in _services)
                service.initialize(notificationsDispatcher);
        }

        public virtual void start()
        {
            _status = SubsystemStatus.Started;
        }

        /// <summary>
        /// Runs every service; the subsystem is Started until all of them report Running.
        /// </summary>
        public virtual void run()
        {
            if (_status < SubsystemStatus.Started)
                start();
            foreach (var service in _services)
                service.run();
        }

        public virtual void control()
        {
            _status = SubsystemStatus.Controlling;
        }

        public virtual void pause(bool paused)
        {
            IsPaused = paused;
            foreach (var service in _services)
                service.pause(paused);
        }

        public SubsystemStatus getStatus()
        {
            if (_status == SubsystemStatus.NotReady && allServicesAtLeast(ServiceStatus.Ready))
                _status = SubsystemStatus.Ready;
            else if (_status == SubsystemStatus.Started && allServicesAtLeast(ServiceStatus.Running))
                _status = SubsystemStatus.Running;
            return _status;
        }

        public IEnumerable<IService> getAllServices()
        {
            return _services;
        }

        private bool allServicesAtLeast(ServiceStatus status)
        {
            return _services.All(service => service.getStatus() >= status);
        }
    }
}
