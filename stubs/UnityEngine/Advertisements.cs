// Stand-in for Unity Ads (UnityEngine.Advertisements): never ready unless a test sets StandInAds.Ready; a shown ad then finishes.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId) { isInitialized = true; }

        public static bool IsReady(string placementId) { return StandInAds.Ready; }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            var result = StandInAds.Ready ? ShowResult.Finished : ShowResult.Failed;
            Engine.Schedule(0f, null, () => showOptions?.resultCallback?.Invoke(result));
        }
    }

    // The ads stand-in's switch: only a test sets it.
    public static class StandInAds
    {
        public static bool Ready { get; set; }
    }
}
