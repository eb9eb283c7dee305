// Stands in for Microsoft.AppCenter's AppCenter (package Microsoft.AppCenter): Start records the services asked for
// and prints them; no service is behind it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static IReadOnlyList<Type> StartedServices { get; private set; } = new List<Type>();

        public static void Start(string appSecret, params Type[] services)
        {
            StartedServices = services.ToList();
            Console.WriteLine("[AppCenter] started: " + string.Join(", ", services.Select(s => s.Name)));
        }
    }
}
