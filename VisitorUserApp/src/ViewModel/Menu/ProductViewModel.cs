using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using VisitorUserApp.DTO.Company;
using VisitorUserApp.ViewModel.Shared;

namespace VisitorUserApp.ViewModel.Menu
{
    /// <summary>
    /// A product or service as the menu, cart and booking pages show it. Prices are display
    /// strings; ImageUrlList and Contacts start empty so callers can add to them.
    /// </summary>
    public class ProductViewModel : INotifyPropertyChanged
    {
        private string _fullDescription;
        private bool _canBook;
        private int _selectedQuantity;

        public int Id { get; set; }
        public string Name { get; set; }
        public string ShortDescription { get; set; }
        /// <summary>
        /// Raises PropertyChanged, because the detail pages fill it from ShortDescription after
        /// the product is shown.
        /// </summary>
        public string FullDescription
        {
            get => _fullDescription;
            set
            {
                _fullDescription = value;
                OnPropertyChanged();
            }
        }
        public string ImageUrl { get; set; }
        public List<string> ImageUrlList { get; set; } = new List<string>();
        public string SellingPrice { get; set; }
        public string DisplayPrice { get; set; }
        public string OriginalPrice { get; set; }
        public string UnitType { get; set; }
        public bool IsOriginalPriceShow { get; set; }
        public bool IsPromotionPriceShow { get; set; }
        public bool IsTaxFree { get; set; }
        /// <summary>
        /// Raises PropertyChanged, because the detail page sets it each time it appears.
        /// </summary>
        public bool CanBook
        {
            get => _canBook;
            set
            {
                _canBook = value;
                OnPropertyChanged();
            }
        }
        public ProductType ProductType { get; set; }
        public int SelectedQuantity
        {
            get => _selectedQuantity;
            set
            {
                _selectedQuantity = value;
                OnPropertyChanged();
            }
        }
        public int Rating { get; set; }
        public int CompanyBranchId { get; set; }
        public ProductCategoryViewModel Category { get; set; }
        public List<ContactViewModel> Contacts { get; set; } = new List<ContactViewModel>();
        public int DurationInMinute { get; set; }
        public decimal Weight { get; set; }
        public decimal Width { get; set; }
        public decimal Height { get; set; }
        public decimal Length { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
