// Stand-in for the AppsFlyer Unity SDK's AppsFlyer: events are printed to the console ("AppsFlyer: <event> <values>").
using System.Collections.Generic;
using UnityEngine;

public static class AppsFlyer
{
    private static string _appId;

    public static void setAppsFlyerKey(string key) { }
    public static void setAppID(string appleAppId) => _appId = appleAppId;

    public static void init(string key, string callbackObject) => Debug.Log("AppsFlyer: init " + key + " " + _appId);

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
        => Debug.Log("AppsFlyer: " + eventName + " " + Amplitude.Format(eventValues));
}
