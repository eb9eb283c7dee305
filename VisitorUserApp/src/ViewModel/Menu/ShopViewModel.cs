/*
 * Describes one shop branch for binding: identity, location, branding, optional operating hours,
 * promotions, products and services, a status, text settings and its sub-industry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace VisitorUserApp.ViewModel.Menu
{
    public class ShopViewModel : INotifyPropertyChanged
    {
        public string BranchId { get; set; }
        public string ShopName { get; set; }
        public string Location { get; set; }
        public string Tagline { get; set; }
        public DateTime? OperatingHoursFrom { get; set; }
        public DateTime? OperatingHoursTo { get; set; }
        public string OperatingMessage { get; set; }
        /// <summary>
        /// PromotionUrl, Products and Services have no initializer and stay null until assigned.
        /// </summary>
        public List<string> PromotionUrl { get; set; }
        public List<ProductViewModel> Products { get; set; }
        public List<ServiceViewModel> Services { get; set; }
        public ShopStatus Status { get; set; }
        public string LogoUrl { get; set; }
        /// <summary>
        /// Created up front, so a new instance has a TextProperty ready unless it is later set to
        /// null.
        /// </summary>
        public TextProperty TextProperty { get; set; } = new TextProperty();
        public int SubIndustryId { get; set; }
        public string SubIndustryName { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
