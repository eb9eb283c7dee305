// Stands in for the phone's system resources (ISystemResourcesProvider), which every Forms Application reads
// when it is made: an empty dictionary, as the app uses no system styles.
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsHost
{
    internal class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            return new ResourceDictionary();
        }
    }
}
