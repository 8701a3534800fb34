// Stands in for the Asset Store "Internet Reachability Verifier" (InternetReachabilityVerifier),
// which checks the connection by fetching a captive-portal test page. This one asks the
// machine whether a network interface is up (NetworkInterface.GetIsNetworkAvailable), at the
// times setNetActivityTimes gives.
using System.Collections;
using System.Net.NetworkInformation;
using UnityEngine;

namespace SeltaRia.Communication
{
    public class InetVerifier : MonoBehaviour
    {
        // The asset's defaults.
        private float _defaultCheckPeriodSeconds = 60;
        private float _errorRetryDelaySeconds = 15;

        public InetVerifierStatus Status { get; private set; } = InetVerifierStatus.PendingVerification;

        /// <summary>
        /// Seconds between checks, and before a retry after an error. The machine's answer has no
        /// mismatch case (a portal page that differs from the expected one), so that delay is unused.
        /// </summary>
        public void setNetActivityTimes(float defaultCheckPeriodSeconds, float errorRetryDelaySeconds,
            float mismatchRetryDelaySeconds)
        {
            _defaultCheckPeriodSeconds = defaultCheckPeriodSeconds;
            _errorRetryDelaySeconds = errorRetryDelaySeconds;
        }

        private void Start()
        {
            StartCoroutine(verify_co());
        }

        private IEnumerator verify_co()
        {
            while (true)
            {
                Status = checkNetwork();
                yield return new WaitForSeconds(Status == InetVerifierStatus.Error
                    ? _errorRetryDelaySeconds
                    : _defaultCheckPeriodSeconds);
            }
        }

        private static InetVerifierStatus checkNetwork()
        {
            try
            {
                return NetworkInterface.GetIsNetworkAvailable()
                    ? InetVerifierStatus.NetVerified
                    : InetVerifierStatus.Offline;
            }
            catch (NetworkInformationException)
            {
                return InetVerifierStatus.Error;
            }
        }
    }
}
