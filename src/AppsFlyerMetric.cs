/*
 * Reports in-app purchases to the AppsFlyer SDK. Init registers the key and the Android bundle id
 * from ApplicationSettings before starting tracking, and Revenue sends a purchase event.
 */
using System.Collections.Generic;
using System.Globalization;
using SeltaRia.Core;

public class AppsFlyerMetric : BaseMetric
{
    public override void Init()
    {
        AppsFlyer.setAppsFlyerKey("APPSFLYER_DEV_KEY");
        AppsFlyer.setAppID(ApplicationSettings.Instance.androidBoudle);

        AppsFlyer.init("APPSFLYER_DEV_KEY", "AppsFlyerTrackerCallbacks");
    }

    public override void Revenue(string productId, int count, float cost)
    {
        // Every value is a string formatted with the invariant culture, so a cost of 4.99f becomes
        // "4.99" whatever the device locale; the currency is fixed to USD.
        AppsFlyer.trackRichEvent("af_purchase", new Dictionary<string, string>
        {
            {"af_content_id", productId},
            {"af_content_type", "hard_inapp"},
            {"af_revenue", cost.ToString(CultureInfo.InvariantCulture)},
            {"af_currency", "USD"},
            {"af_quantity", count.ToString(CultureInfo.InvariantCulture)}
        });
    }
}
