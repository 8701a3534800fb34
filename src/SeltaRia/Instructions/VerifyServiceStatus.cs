/*
 * Coroutine yield instruction that keeps waiting until every given service reports the target
 * status. Unity polls keepWaiting each frame, which enumerates the collection again, and an empty
 * collection ends the wait at once.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SeltaRia.Core;


namespace SeltaRia.Instructions
{
    public class VerifyServiceStatus : CustomYieldInstruction
    {
        private readonly IEnumerable<IService> _services;
        private readonly ServiceStatus _status;

        public VerifyServiceStatus(ServiceStatus status, IEnumerable<IService> services)
        {
            _status = status;
            _services = services;
        }

        public override bool keepWaiting => _services.Any(service => service.getStatus() != _status);
    }
}
