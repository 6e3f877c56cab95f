/*
 * Analytics events; each is written to the log.
 */
using UnityEngine;

namespace JALNEDOR
{
    /// <summary>
    /// Each method only writes one Debug.Log line.
    /// </summary>
    public static class GoogleAnalytics
    {
        public static void LogEvent(string name, string description)
        {
            Debug.Log("GoogleAnalytics Event : " + name + " " + description);
        }

        public static void LogScreen(string title)
        {
            Debug.Log("GoogleAnalytics Screen : " + title);
        }

        public static void LogTransaction(string transId, string affiliation, double revenue, double tax, double shipping, string currency)
        {
            // The doubles are joined by string concatenation, so they print in the current
            // culture's number format.
            Debug.Log("GoogleAnalytics Transaction : " + transId + " " + affiliation + " " + revenue + " " + tax + " " + shipping + " " + currency);
        }
    }
}
