// Stand-in for the Amplitude Unity SDK's Amplitude: events, revenue and user properties are printed to the console ("Amplitude: <event> <props>").
using System.Collections.Generic;
using UnityEngine;

public class Amplitude
{
    private static Amplitude _instance;
    public static Amplitude Instance => _instance ?? (_instance = new Amplitude());

    public bool logging;
    public void init(string apiKey) => Print("init", apiKey);

    /// <summary>
    /// Session start and end events are never logged in this stub, unlike the Amplitude SDK, which
    /// logs them automatically once this is enabled.
    /// </summary>
    public void trackSessionEvents(bool enabled) { }

    public void logEvent(string evt, IDictionary<string, object> properties) => Print(evt, Format(properties));

    public void logRevenue(string productId, int quantity, double price)
        => Print("revenue", "{productId=" + productId + ", quantity=" + quantity + ", price=" + price.ToString(System.Globalization.CultureInfo.InvariantCulture) + "}");

    public void setUserProperty(string property, string value) => Print("setUserProperty", property + "=" + value);
    public void setUserProperty(string property, int value) => Print("setUserProperty", property + "=" + value);
    public void setOnceUserProperty(string property, string value) => Print("setOnceUserProperty", property + "=" + value);
    public void addUserProperty(string property, int value) => Print("addUserProperty", property + "+=" + value);
    public void appendUserProperty(string property, IList<string> values) => Print("appendUserProperty", property + "+=[" + string.Join(", ", values ?? new string[0]) + "]");

    private static void Print(string evt, string props) => Debug.Log("Amplitude: " + evt + " " + props);

    internal static string Format<TValue>(IEnumerable<KeyValuePair<string, TValue>> properties)
    {
        if (properties == null) return "{}";
        var parts = new List<string>();
        foreach (var kv in properties) parts.Add(kv.Key + "=" + kv.Value);
        return "{" + string.Join(", ", parts) + "}";
    }
}
