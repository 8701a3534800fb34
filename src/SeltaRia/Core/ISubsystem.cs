/*
 * Subsystem lifecycle contract like IService that adds start and control steps, reports a
 * SubsystemStatus, and exposes a sequence of IService objects.
 */
using System.Collections.Generic;

namespace SeltaRia.Core
{
    public interface ISubsystem
    {
        bool IsPaused { get; set; }

        void initialize(INotificationDispatcher notificationsDispatcher);

        void start();

        void run();

        void control();

        void pause(bool paused);

        SubsystemStatus getStatus();

        IEnumerable<IService> getAllServices();
    }
}
