// Stands in for the Android HTTP handler (Xamarin.Android.Net.AndroidClientHandler) that the Android head's
// HttpClientFactory makes: here a plain HttpClientHandler that holds the connect and read timeouts it is given
// (the HttpClient's own Timeout still bounds each call).
using System;
using System.Net.Http;

namespace Xamarin.Android.Net
{
    public class AndroidClientHandler : HttpClientHandler
    {
        public TimeSpan ReadTimeout { get; set; }

        public TimeSpan ConnectTimeout { get; set; }
    }
}
