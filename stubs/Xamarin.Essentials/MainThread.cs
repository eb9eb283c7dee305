// Stands in for Xamarin.Essentials' MainThread: the platform stand-in runs main-thread work at once, on the caller.
using System;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        public static bool IsMainThread
        {
            get { return true; }
        }

        public static void BeginInvokeOnMainThread(Action action)
        {
            action();
        }
    }
}
