using System;

namespace SeltaRia.Core
{
    public class OperationResult : IOperationResult
    {
        public Exception Error { get; set; }

        public bool Success => Error == null;

        public object Data { get; private set; }

        public void setData(object data)
        {
            Data = data;
        }

        public void reset()
        {
            Error = null;
            Data = null;
        }
    }
}
