// Stand-in for Firebase Analytics: records and prints each call instead of sending it.
using System.Collections.Generic;
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public const string UserPropertySignUpMethod = "sign_up_method";
        public const string EventLogin = "login";

        public static readonly List<string> Events = new List<string>();

        /// <summary>
        /// Turning collection off changes nothing in this stub, and later LogEvent calls are still
        /// recorded; Firebase stops collecting events once collection is disabled.
        /// </summary>
        public static void SetAnalyticsCollectionEnabled(bool enabled) { Record("SetAnalyticsCollectionEnabled " + enabled); }
        public static void SetUserProperty(string name, string property) { Record("SetUserProperty " + name + "=" + property); }
        public static void SetUserId(string userId) { Record("SetUserId " + userId); }
        public static void LogEvent(string name) { Record("LogEvent " + name); }

        private static void Record(string line)
        {
            lock (Events) Events.Add(line);
            Debug.Log("Firebase " + line);
        }
    }
}
