// Stands in for Microsoft.AppCenter.Crashes's Crashes (package Microsoft.AppCenter.Crashes): TrackError records the
// error and prints what would be reported; no service is behind it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static ConcurrentQueue<Exception> TrackedErrors { get; } = new ConcurrentQueue<Exception>();

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            TrackedErrors.Enqueue(exception);
            Console.WriteLine("[Crashes] error reported: " + exception.GetType().Name + ": " + exception.Message);
        }
    }
}
