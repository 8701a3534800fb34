/*
 * Coroutine yield instruction that holds until all given subsystems report the requested status.
 * The sequence is enumerated again on every frame's poll, and an empty one releases the coroutine
 * immediately.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SeltaRia.Core;

namespace SeltaRia.Instructions
{
    public class VerifySubsystemStatus : CustomYieldInstruction
    {
        private readonly SubsystemStatus _status;

        private readonly IEnumerable<ISubsystem> _subsystems;

        public VerifySubsystemStatus(SubsystemStatus status,
            IEnumerable<ISubsystem> subsystems)
        {
            _status = status;
            _subsystems = subsystems;
        }

        public override bool keepWaiting => _subsystems.Any(subsystem => subsystem.getStatus() != _status);
    }
}
