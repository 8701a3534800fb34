/*
 * Adds a DialogsService component to this game object in Awake and makes it the subsystem's
 * single-entry service list.
 */
using System.Collections.Generic;
using SeltaRia.Core;

namespace UI
{
    public class UISubsystem : Subsystem
    {
        private IDialogsService _dialogsService;

        void Awake()
        {
            _dialogsService = gameObject.AddComponent<DialogsService>();
            _services = new List<IService> { _dialogsService };
        }
    }
}
