/*
 * Records an operation's outcome: Success is true exactly while Error is null, and reset clears
 * Error so the object can be reused.
 */
using System;

namespace SeltaRia.Core
{
    public class OperationResult : IOperationResult
    {
        public Exception Error { get; set; }

        public bool Success => Error == null;

        public void setData(object data)
        {
        }

        public void reset()
        {
            Error = null;
        }
    }
}
