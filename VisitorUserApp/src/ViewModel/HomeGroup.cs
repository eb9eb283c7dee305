using System.Collections.Generic;

namespace VisitorUserApp.ViewModel
{
    /// <summary>
    /// A list that carries its header name and icon, so appointments and events show under their
    /// own headers.
    /// </summary>
    public class HomeGroup : List<HomeViewModel>
    {
        public string Name { get; set; }
        public string IconSource { get; set; }

        public HomeGroup(string name, string iconSource, List<HomeViewModel> items) : base(items)
        {
            Name = name;
            IconSource = iconSource;
        }
    }
}
