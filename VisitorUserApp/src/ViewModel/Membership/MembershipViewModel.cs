/*
 * Defines bindable data holders for a membership offer. The plan carries its name, highlight
 * message, quantity, duration in months, prices and its own list of benefits. Benefit entries hold
 * a description and icon image, and a separate freebie type holds an id, image, name and short and
 * full descriptions.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace VisitorUserApp.ViewModel.Membership
{
    public class BenefitsViewModel : INotifyPropertyChanged
    {
        public string Description { get; set; }
        public string IconImage { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
    }

    public class FreebiesViewModel : INotifyPropertyChanged
    {
        public int Id { get; set; }
        public string ImageUrl { get; set; }
        public string Name { get; set; }
        public string ShortDesc { get; set; }
        public string FullDesc { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
    }

    public class MembershipViewModel : INotifyPropertyChanged
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string HighlightMessage { get; set; }
        public int Quantity { get; set; }
        public int DurationInMonth { get; set; }
        /// <summary>
        /// Both prices are kept as text, so they are shown as given and the code here does no
        /// arithmetic on them.
        /// </summary>
        public string OriginalPrice { get; set; }
        public string SellingPrice { get; set; }
        /// <summary>
        /// Starts as an empty list, so a plan built without benefits still yields a list to iterate
        /// rather than null.
        /// </summary>
        public List<BenefitsViewModel> MemberBenefits { get; set; } = new List<BenefitsViewModel>();
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
