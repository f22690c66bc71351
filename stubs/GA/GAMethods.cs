// Stand-in for the analytics library: an analytics service is not rebuilt here.
// sendAnalyticsCheck always answers false, so the programs never send anything.
using System.Collections.Generic;
using System.Net.Http;

namespace GA
{
    public static class GAMethods
    {
        public static bool sendAnalyticsCheck()
        {
            return false;
        }

        // The form content of one analytics hit, made of the arguments.
        public static HttpContent getHTTPvalue(string version, string trackingID, string hitType, string appStandard, string appName, string appVersion, string action)
        {
            return new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "v", version },
                { "tid", trackingID },
                { "t", hitType },
                { "standard", appStandard },
                { "an", appName },
                { "av", appVersion },
                { "action", action }
            });
        }
    }
}
