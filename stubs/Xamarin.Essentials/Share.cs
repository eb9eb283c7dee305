// Stands in for Xamarin.Essentials' Share and ShareTextRequest: prints the text the share sheet would offer.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class ShareTextRequest
    {
        public string Title { get; set; }

        public string Subject { get; set; }

        public string Text { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            Console.WriteLine($"[Share] would share \"{request.Title}\" (subject: {request.Subject}): {request.Text}");
            return Task.CompletedTask;
        }
    }
}
