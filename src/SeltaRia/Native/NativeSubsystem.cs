/*
 * Subsystem whose Awake adds a StoreService component to the same GameObject and makes it the only
 * entry of the inherited _services list.
 */
using System.Collections.Generic;
using SeltaRia.Core;

namespace SeltaRia.Native
{
    public class NativeSubsystem : Subsystem
    {
        private IStoreService _storeService;

        void Awake()
        {
            _storeService = gameObject.AddComponent<StoreService>();
            _services = new List<IService> { _storeService };
        }
    }
}
