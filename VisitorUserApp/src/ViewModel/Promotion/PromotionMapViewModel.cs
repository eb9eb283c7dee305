using System.Collections.ObjectModel;
using VisitorUserApp.ViewModel.Notice;
using Xamarin.Essentials;

namespace VisitorUserApp.ViewModel.Promotion
{
    /// <summary>
    /// What the map page needs from the nearby list: where the user is and the notices to pin.
    /// </summary>
    public class PromotionMapViewModel
    {
        public Location CurrentLocation { get; set; }
        public ObservableCollection<NoticeViewModel> Notices { get; set; }
    }
}
