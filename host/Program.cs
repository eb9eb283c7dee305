/*
 * Runs the app's start and prints which page it shows, returning 0.
 */
using System;

namespace VisitorUserApp.Host
{
    public static class Program
    {
        public static int Main()
        {
            var app = Start.Run();
            Console.WriteLine(Start.Describe(app.MainPage));
            return 0;
        }
    }
}
