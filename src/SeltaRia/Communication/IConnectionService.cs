using System.Collections;
using SeltaRia.Core;

namespace SeltaRia.Communication
{
    /// <summary>
    /// Сервис, обеспечивающий работу с подключением к интернет-сети.
    /// </summary>
    /// <remarks>
    /// ВНИМАНИЕ: На данный момент данный сервис используется только в
    /// Metro-версии игры.
    /// </remarks>
    public interface IConnectionService : IService
    {
        /// <summary>
        /// Есть ли подключение к интернет-сети?
        /// </summary>
        bool Connected { get; }

        /// <summary>
        /// Выполнена ли уже первичная проверка наличия подключения k интернет-сети?
        /// </summary>
        bool InitialCheckComplete { get; }

        bool IsDisplayNoInternetAlert { get; set; }

        /// <summary>
        /// This returns an IEnumerator, so nothing runs until it is iterated, for example by
        /// StartCoroutine or by yielding it.
        /// </summary>
        IEnumerator verifyConnection_co(float checkTime);
    }
}
