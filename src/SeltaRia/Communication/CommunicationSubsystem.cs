/*
 * Creates the connection and multiplayer services as components on this game object when Unity
 * wakes it, then registers both, connection first, in the inherited service list.
 */
using System.Collections.Generic;
using SeltaRia.Core;

namespace SeltaRia.Communication
{
    public class CommunicationSubsystem : Subsystem
    {
        private IConnectionService _connectionService;
        private IRenbeNoMultiplayerService _renbeNoMultiplayerService;

        void Awake()
        {
            _connectionService = gameObject.AddComponent<ConnectionService>();
            _renbeNoMultiplayerService = gameObject.AddComponent<RenbeNoMultiplayerService>();
            
            _services = new List<IService>{
                _connectionService, 
                _renbeNoMultiplayerService
            };
        }
    }
}
