/*
 * Loads one branch's catalog, splits it into products and services grouped by category name, and
 * opens a detail page for whichever item is selected. Init stores the branch id from the
 * navigation data, and ViewIsAppearing starts the load only while both group collections are still
 * empty. GetAllProductServices maps each DTO to a ProductViewModel, then hands the two lists to
 * SetProductGroup and SetService, which swap in new bound collections. The view sets
 * SelectedProduct or SelectedService by binding before firing the matching command, which pushes
 * the detail page with that item.
 */
using Acr.UserDialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using VisitorUserApp.Abstractions.Company;
using VisitorUserApp.DTO.Company;
using VisitorUserApp.Resources.Language;
using VisitorUserApp.ViewModel.Menu;
using VisitorUserApp.ViewModel.Shared;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace VisitorUserApp.PageModel.NearbyPromo
{
    public class PromoBranchMenuPageModel : BasePageModel
    {
        public ObservableCollection<ProductGroupViewModel> ServiceGroups
        {
            get => servicegroups;
            set
            {
                // Assigning the same instance again raises no change notification.
                if (Equals(ServiceGroups, value))
                {
                    return;
                }

                servicegroups = value;
                RaisePropertyChanged();
            }
        }
        public ObservableCollection<ProductGroupViewModel> ProductGroups
        {
            get => productgroups;
            set
            {
                if (Equals(ProductGroups, value))
                {
                    return;
                }

                productgroups = value;
                RaisePropertyChanged();
            }
        }
        public ProductViewModel SelectedProduct
        {
            get => selectedproduct;
            set
            {
                if (Equals(selectedproduct, value))
                {
                    return;
                }

                selectedproduct = value;
                RaisePropertyChanged();
            }
        }
        public ProductViewModel SelectedService
        {
            get => selectedservice;
            set
            {
                if (Equals(selectedservice, value))
                {
                    return;
                }

                selectedservice = value;
                RaisePropertyChanged();
            }
        }

        public ICommand SelectProductCommand
        {
            get => selectproductcommand;
            set
            {
                if (Equals(selectproductcommand, value))
                {
                    return;
                }

                selectproductcommand = value;
                RaisePropertyChanged();
            }
        }

        public ICommand SelectServiceCommand
        {
            get => selectservicecommand;
            set
            {
                if (Equals(selectservicecommand, value))
                {
                    return;
                }

                selectservicecommand = value;
                RaisePropertyChanged();
            }
        }

        public PromoBranchMenuPageModel(ICompanyService companyService)
        {
            _companyService = companyService;

            // Each command reads the matching Selected property when it runs, so the binding must
            // set that property before the command fires.
            SelectProductCommand = new Command(async () => await SelectProductAsync());
            SelectServiceCommand = new Command(async () => await SelectServiceAsync());
        }

        public override void Init(object initData)
        {
            base.Init(initData);
            // Any non-int data leaves _branchId at its default of 0, and the load then requests
            // branch 0.
            if (initData is int i)
            {
                _branchId = i;
            }
        }

        private void SetProductGroup(List<ProductViewModel> products)
        {
            // The old collection is emptied before the new one is built, so a view still bound to
            // it shows no items until the property change swaps in the new instance.
            if (ProductGroups?.Count > 0)
            {
                ProductGroups.Clear();
            }
            // GroupBy keeps the order in which each key first appears. For example, categories A,
            // null, A, B give the groups A (2 items), Others (1) and B (1). Every item without a
            // category lands in the single null-key group.
            var grouped = products.GroupBy(x => x.Category?.Name).ToList();

            var obs = new ObservableCollection<ProductGroupViewModel>();

            foreach (var g in grouped)
            {
                var key = g.Key ?? AppResources.Others;

                obs.Add(new ProductGroupViewModel(key, g.ToList()));
            }
            ProductGroups = obs;
        }

        private void SetService(List<ProductViewModel> services)
        {
            if (ServiceGroups?.Count > 0)
            {
                ServiceGroups.Clear();
            }
            var grouped = services.GroupBy(x => x.Category?.Name).ToList();

            var obs = new ObservableCollection<ProductGroupViewModel>();

            foreach (var g in grouped)
            {
                // Unlike SetProductGroup, the null-key group here gets the fixed text "Others"
                // rather than the localized resource.
                var key = g.Key ?? "Others";

                obs.Add(new ProductGroupViewModel(key, g.ToList()));
            }
            ServiceGroups = obs;
        }

        protected override async void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            // An empty service result leaves both collections empty, so each later appearance of
            // the page fetches again.
            if (ProductGroups.Count == 0 && ServiceGroups.Count == 0)
            {
                await GetAllProductServices();
            }
        }

        private async Task SelectServiceAsync()
        {
            if (SelectedService == null)
            {
                return;
            }
            // The selected view model becomes the init data of the detail page, which opens on a
            // new navigation stack.
            await CoreMethods.PushPageModelWithNewNavigation<PromoBranchProductDetailPageModel>(SelectedService);
        }

        private async Task SelectProductAsync()
        {
            if (SelectedProduct == null)
            {
                return;
            }
            await CoreMethods.PushPageModelWithNewNavigation<PromoBranchProductDetailPageModel>(SelectedProduct);
        }

        async Task GetAllProductServices()
        {
            // Loading returns a disposable dialog. The using block ends it even on the early
            // return below, where HideLoading is never reached.
            using (UserDialogs.Instance.Loading(AppResources.Loading))
            {
                var products = await _companyService.GetBranchProductAndService(_branchId);

                if (products.Count == 0) return;

                var myProducts = new List<ProductViewModel>();
                var myServices = new List<ProductViewModel>();

                foreach (var product in products)
                {
                    var p = new ProductViewModel();
                    p.Id = product.Id;
                    p.Name = product.Name;
                    p.FullDescription = product.FullDesc;
                    // When ImageUrls is null or empty, the right operand is null and string
                    // concatenation treats it as empty, so ImageUrl becomes just the photo domain.
                    p.ImageUrl = Utils.GetPhotoDomain() + product.ImageUrls?.FirstOrDefault();

                    foreach (var img in product.ImageUrls ?? Enumerable.Empty<string>())
                    {
                        p.ImageUrlList.Add(Utils.GetPhotoDomain() + img);
                    }

                    p.SellingPrice = product.SellingPrice;
                    p.DisplayPrice = product.SellingPrice;
                    // Only a reservation whose formatted price is "0.00" shows a blank price. A
                    // normal product priced at 0.00 still displays its price.
                    if (Utils.GetMoneyValueOnly(product.SellingPrice) == "0.00" && product.ProductType == ProductType.Reservation)
                    {
                        p.DisplayPrice = "";
                    }

                    p.OriginalPrice = product.OriginalPrice;
                    // Every item gets the same fixed rating of 5, whatever the DTO holds.
                    p.Rating = 5;
                    p.ShortDescription = product.ShortDesc;
                    p.ProductType = product.ProductType;
                    p.IsOriginalPriceShow = product.IsOriginalPriceShow;
                    // The two flags are always opposite, so exactly one price style is shown.
                    p.IsPromotionPriceShow = !product.IsOriginalPriceShow;
                    p.DurationInMinute = product.DurationInMinute;

                    foreach (var contact in product.Contacts)
                    {
                        var c = new ContactViewModel();
                        c.ContactType = contact.ContactType;
                        c.Display = contact.Display;
                        c.Url = contact.Url;
                        p.Contacts.Add(c);
                    }

                    // Without a category, Category stays null and the grouping step files the item
                    // under the Others label.
                    if (product.ProductCategoty != null)
                    {
                        var productcat = new ProductCategoryViewModel();
                        productcat.Code = product.ProductCategoty.Code;
                        productcat.DisplayOrder = product.ProductCategoty.DisplayOrder;
                        productcat.Id = product.ProductCategoty.Id;
                        productcat.Name = product.ProductCategoty.Name;
                        p.Category = productcat;
                    }

                    // Items whose type is none of NormalProduct, ServiceProduct or Reservation go
                    // into neither list and are dropped.
                    if (product.ProductType == ProductType.NormalProduct)
                    {
                        myProducts.Add(p);
                    }
                    else if (product.ProductType == ProductType.ServiceProduct || product.ProductType == ProductType.Reservation)
                    {
                        myServices.Add(p);
                    }
                }
                // Each call replaces its bound collection and raises a property change, so
                // products and services refresh separately.
                SetProductGroup(myProducts);
                SetService(myServices);
                UserDialogs.Instance.HideLoading();
            }

        }

        private readonly ICompanyService _companyService;
        ProductViewModel selectedproduct;
        ProductViewModel selectedservice;
        /// <summary>
        /// Both group collections start non-null and empty, which lets ViewIsAppearing read Count
        /// on first appearance and triggers the first load.
        /// </summary>
        ObservableCollection<ProductGroupViewModel> servicegroups = new ObservableCollection<ProductGroupViewModel>();
        ObservableCollection<ProductGroupViewModel> productgroups = new ObservableCollection<ProductGroupViewModel>();
        /// <summary>
        /// Set only in Init, and read when the catalog is requested.
        /// </summary>
        private int _branchId;
        private ICommand selectproductcommand;
        private ICommand selectservicecommand;
    }
}
