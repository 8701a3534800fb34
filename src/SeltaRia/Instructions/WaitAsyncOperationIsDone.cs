/*
 * Yield instruction that waits until the wrapped AsyncOperation reports isDone, checked once per
 * frame.
 */
using UnityEngine;

namespace SeltaRia.Instructions
{
    public class WaitAsyncOperationIsDone : CustomYieldInstruction
    {
        private readonly AsyncOperation _asyncOperation;

        public WaitAsyncOperationIsDone(AsyncOperation asyncOperation)
        {
            _asyncOperation = asyncOperation;
        }

        public override bool keepWaiting => !_asyncOperation.isDone;
    }
}
