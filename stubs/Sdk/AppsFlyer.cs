// Stand-in for the AppsFlyer Unity SDK v6 (AppsFlyerSDK.AppsFlyer, an install-attribution and
// analytics service, not available here) and for the project's copy of its sample script
// AppsFlyerObjectScript. The calls print what they are sent; no attribution data ever arrives.
using System;
using System.Collections.Generic;
using System.Linq;

namespace AppsFlyerSDK
{
    public class AppsFlyer
    {
        public static void sendEvent(string eventName, Dictionary<string, string> eventValues)
        {
            string values = eventValues == null ? string.Empty : string.Join(",", eventValues.Select(p => p.Key + "=" + p.Value));
            Console.WriteLine("[AppsFlyer] sendEvent " + eventName + " " + values);
        }

        public static void setCustomerUserId(string id)
        {
            Console.WriteLine("[AppsFlyer] setCustomerUserId " + id);
        }
    }
}

public class AppsFlyerObjectScript
{
    // The conversion (attribution) data the SDK would deliver; none arrives here.
    public static string strAttribute = string.Empty;
}
