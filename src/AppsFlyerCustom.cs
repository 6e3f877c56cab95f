/*
 * Configures AppsFlyer tracking at startup and reports purchases as rich events in yen.
 */
using System.Collections.Generic;
using UnityEngine;

public class AppsFlyerCustom : MonoBehaviour
{
    private const string GooglePurchaseLicenseKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
    private const string DevKey = "YOUR_APPSFLYER_DEV_KEY";//AppsFlyer　Developer Key
    private const string PackageName = "com.obveza.catdays";
    private const string AppleAppId = "";

    private void Start()
    {
        AppsFlyer.setAppsFlyerKey(DevKey);
        // The customer user id is set only when SaveData exists.
        if(SaveData.Instance != null) { AppsFlyer.setCustomerUserID(MainManager.User.GenerateId); }
        AppsFlyer.setAppID(PackageName);
        // Conversion data and in-app validation results are routed to the given callback object
        // and method names.
        AppsFlyer.loadConversionData("AppsFlyerTrackerCallbacks", "didReceiveConversionData", "didReceiveConversionDataWithError");
        AppsFlyer.createValidateInAppListener("AppsFlyerTrackerCallbacks", "onInAppBillingSuccess", "onInAppBillingFailure");
        // The launch is tracked last, after the key, user id and app id are set.
        AppsFlyer.trackAppLaunch();
    }

    /// <summary>
    /// revenue is a whole amount sent as JPY with the quantity fixed at 1, so 480 becomes
    /// af_revenue "480".
    /// </summary>
    public static void Purchase(int revenue)
    {
        AppsFlyer.setCurrencyCode("JPY");
        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        eventValue.Add("af_currency", "JPY");
        eventValue.Add("af_revenue", revenue.ToString());
        eventValue.Add("af_quantity", "1");
        AppsFlyer.trackRichEvent("af_purchase", eventValue);
    }
}
