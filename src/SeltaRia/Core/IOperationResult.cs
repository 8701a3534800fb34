/*
 * Contract for an operation result with a settable error, a read-only success flag, payload data
 * and reset.
 */
using System;

namespace SeltaRia.Core
{
    public interface IOperationResult
    {
        Exception Error { get; set; }

        bool Success { get; }

        void setData(object data);

        void reset();
    }
}
