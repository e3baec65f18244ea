// Stand-in for Microsoft.AppCenter Analytics and Crashes: no service; the event is written to
// standard output.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
            => Console.WriteLine($"[Analytics] {name}");
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
            => Console.WriteLine($"[Crashes] {exception.Message} {string.Join(", ", properties?.Select(p => p.Key + "=" + p.Value) ?? new string[0])}");
    }
}
