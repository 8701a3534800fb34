/*
 * Tracks whether the network is reachable by polling an InetVerifier component added to the same
 * game object. Awake creates the verifier before initialize configures it. run then starts a
 * coroutine that polls every quarter second for up to five seconds, marks the initial check
 * complete and sets the service to Running whether or not a connection was found. After that, each
 * resume from pause repeats the short poll, and verifyConnection_co gives callers an endless
 * polling loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SeltaRia.Attributes;
using SeltaRia.Core;

namespace SeltaRia.Communication
{
    [InjectionAlias(typeof(IConnectionService))]
    public class ConnectionService : Service, IConnectionService
    {
        public bool Connected { get; private set; }
        public bool InitialCheckComplete { get { return _initialCheckComplete; } }
        public bool IsDisplayNoInternetAlert { get; set; }

        private bool _initialCheckComplete;
        private InetVerifier _verifier;
    
        public override void initialize(INotificationDispatcher notificationDispatcher)
        {
            base.initialize(notificationDispatcher);
            Connected = false;
            // Relies on Awake having already created _verifier, otherwise this call has no
            // component to reach.
            _verifier.setNetActivityTimes(1, 30, 7);
        }
    
        public override void run()
        {
            base.run();
            StartCoroutine(runInitialConnectionCheck_co());
        }

        public override void pause(bool paused)
        {
            // Only a resume after the initial check is complete starts a new short poll. Pausing,
            // or resuming earlier, does nothing.
            if (!_initialCheckComplete || paused)
            {
                return;
            }

            StartCoroutine(verifyConnectionStatus_co());
        }

        /// <summary>
        /// Never ends on its own, so the caller must stop it. It polls once every checkTime
        /// seconds, but while the no-internet alert flag is set it polls once a second until the
        /// flag clears.
        /// </summary>
        public IEnumerator verifyConnection_co(float checkTime)
        {
            while (true)
            {
                updateConnectionStatus(_verifier.Status);
                yield return new WaitForSeconds(checkTime);
                while (IsDisplayNoInternetAlert)
                {
                    updateConnectionStatus(_verifier.Status);
                    yield return new WaitForSeconds(1);
                }
            }
        }
        
        void Awake()
        {
            _verifier = gameObject.AddComponent<InetVerifier>();
        }

        private IEnumerator runInitialConnectionCheck_co()
        {
            yield return StartCoroutine(verifyConnectionStatus_co());

            _initialCheckComplete = true;
            setStatus(ServiceStatus.Running);
        }

        IEnumerator verifyConnectionStatus_co()
        {
            var timeOut = 5f;
            // Returns at once without polling if already Connected. Otherwise it stops on the
            // first verified status, or after 20 steps of 0.25 s use up the 5 s budget.
            while ( !Connected && timeOut > 0)
            {
                timeOut -= 0.25f;
                updateConnectionStatus(_verifier.Status);
                yield return new WaitForSeconds(0.25f); 
            }
        }
    
        private void updateConnectionStatus(InetVerifierStatus newStatus)
        {
            // Any status other than NetVerified, including values not listed here, leaves
            // Connected false.
            Connected = false;
            switch (newStatus)
            {
                case InetVerifierStatus.Offline:
                    break;
                case InetVerifierStatus.PendingVerification:
                    break;
                case InetVerifierStatus.Error:
                    break;
                case InetVerifierStatus.Mismatch:
                    break;
                case InetVerifierStatus.NetVerified:
                    Connected = true;
                    break;
            }
        }
    }
}
