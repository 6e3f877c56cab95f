// Stand-in for the AppsFlyer tracking plugin (static API): records and prints each call instead of sending it.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AppsFlyer
{
    public static readonly List<string> Events = new List<string>();

    public static void setAppsFlyerKey(string key) { Record("setAppsFlyerKey " + key); }
    public static void setCustomerUserID(string id) { Record("setCustomerUserID " + id); }
    public static void setAppID(string appId) { Record("setAppID " + appId); }
    /// <summary>
    /// The named success or error method is never called here, whereas the AppsFlyer plugin sends
    /// the conversion data back to that object by method name.
    /// </summary>
    public static void loadConversionData(string callbackObject, string success, string error) { Record("loadConversionData " + callbackObject + "." + success + "/" + error); }
    public static void createValidateInAppListener(string callbackObject, string success, string failure) { Record("createValidateInAppListener " + callbackObject + "." + success + "/" + failure); }
    public static void trackAppLaunch() { Record("trackAppLaunch"); }
    public static void setCurrencyCode(string code) { Record("setCurrencyCode " + code); }

    public static void trackRichEvent(string eventName, Dictionary<string, string> values)
    {
        Record("trackRichEvent " + eventName + " " + string.Join(",", values.Select(v => v.Key + "=" + v.Value)));
    }

    private static void Record(string line)
    {
        Events.Add(line);
        Debug.Log("AppsFlyer " + line);
    }
}
