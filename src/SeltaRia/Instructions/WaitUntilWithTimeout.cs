/*
 * Yield instruction that waits until a predicate is true or a deadline passes, recording a timeout
 * error in an optional OperationResult.
 */
using System;
using UnityEngine;
using SeltaRia.Core;

namespace SeltaRia.Instructions
{
    public class WaitUntilWithTimeout : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;
        private readonly OperationResult _result;
        private readonly float _timeOutTime;

        public WaitUntilWithTimeout(Func<bool> predicate, float timeOutS, OperationResult result = null)
        {
            if (result != null)
            {
                _result = result;
                _result.reset();
            }

            _predicate = predicate;
            // The deadline uses scaled Time.time; for example, an instruction created at 10 s with
            // timeOutS 5 ends at 15 s.
            _timeOutTime = Time.time + timeOutS;
        }

        public override bool keepWaiting
        {
            get
            {
                // The timeout is checked first, so the predicate is no longer evaluated once time
                // is up.
                if (Time.time >= _timeOutTime)
                {
                    if (_result != null) _result.Error = new Exception("Operation timed out");
                    return false;
                }

                return !_predicate();
            }
        }
    }
}
