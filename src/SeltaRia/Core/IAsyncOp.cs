using System;
using System.Collections;

namespace SeltaRia.Core
{
    /// <summary>
    /// Асинхронная операция.
    /// </summary>
    public interface IAsyncOp : IEnumerator
    {
        /// <summary>
        /// Успешно ли выполнена операция?
        /// </summary>
        bool Success { get; set; }

        /// <summary>
        /// Error and Data are read-only here, while Success can be set from outside.
        /// </summary>
        Exception Error { get; }

        object Data { get; }

        /// <summary>
        /// Начать выполнение операции.
        /// </summary>
        IAsyncOp start();
    }
}
