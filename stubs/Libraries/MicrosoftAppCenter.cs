// Stand-in for the Microsoft.AppCenter library (Microsoft.AppCenter, .Analytics, .Crashes):
// nothing is sent anywhere; events and unhandled exceptions are recorded to
// System.Diagnostics.Debug.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        /// <summary>
        /// appSecret is ignored here, unlike App Center, which uses it to tie the sent data to an
        /// app.
        /// </summary>
        public static void Start(string appSecret, params Type[] services)
        {
            Debug.WriteLine("[appcenter] start " + string.Join(", ", services.Select(s => s.Name)));
            if (services.Contains(typeof(Analytics.Analytics)))
            {
                Analytics.Analytics.Enabled = true;
            }
            if (services.Contains(typeof(Crashes.Crashes)))
            {
                AppDomain.CurrentDomain.UnhandledException += (sender, e) => Debug.WriteLine("[appcenter] crash " + e.ExceptionObject);
            }
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        internal static bool Enabled;

        public static Task SetEnabledAsync(bool enabled)
        {
            Enabled = enabled;
            return Task.CompletedTask;
        }

        public static void TrackEvent(string name, Dictionary<string, string> properties = null)
        {
            if (Enabled)
            {
                Debug.WriteLine("[appcenter] event " + name + (properties == null ? "" : " " + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value))));
            }
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    // Only named in AppCenter.Start, which then records unhandled exceptions.
    public static class Crashes
    {
    }
}
