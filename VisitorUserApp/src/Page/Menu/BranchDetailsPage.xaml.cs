/*
 * Code-behind for a branch details page that shows tabs of products and services. It copies its
 * named XAML controls into public fields so other code can reach them, and renames known tab
 * headers to localized text each time the page appears. Scrolling and tab changes forward a
 * category index to the BranchDetailsPageModel found in BindingContext. Typing in the search entry
 * runs that model's search command.
 */
using System;
using System.Threading.Tasks;
using VisitorUserApp.PageModel.Menu;
using VisitorUserApp.Resources.Language;
using Xam.Plugin.TabView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BranchDetailsPage : ContentPage
    {
        /// <summary>
        /// Public copies of the XAML-generated controls, filled by the constructor once
        /// InitializeComponent has created them.
        /// </summary>
        public CollectionView _ProductCollectionView, _ServicesCollectionView;
        public TabViewControl _tabView;
        public Grid _entrySearch;
        public VisitorUserApp.CustomControl.CustomEntry _entryInput;
        public BranchDetailsPage()
        {
            InitializeComponent();
            _tabView = tabView;
            _ProductCollectionView = ProductCollectionView;
            _entrySearch = entrySearch;
            _entryInput = entryInput;
            _ServicesCollectionView = ServicesCollectionView;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Headers are matched case-insensitively against fixed English words, so "Products"
            // becomes "products", matches, and is replaced by AppResources.Products; headers that
            // match none of the words are left as they are.
            foreach (var item in tabView.ItemSource)
            {
                if (item.HeaderText.ToLower() == "menu")
                {
                    item.HeaderText = AppResources.Menu;
                }
                else if (item.HeaderText.ToLower() == "reservation")
                {
                    item.HeaderText = AppResources.Reservation;
                }
                else if (item.HeaderText.ToLower() == "products")
                {
                    item.HeaderText = AppResources.Products;
                }
                else if (item.HeaderText.ToLower() == "services")
                {
                    item.HeaderText = AppResources.Services;
                }
            }
        }

        private void ProductCollectionView_Scrolled(object sender, ItemsViewScrolledEventArgs e)
        {
            // On Android only, the index of the item at the centre of the view picks the selected
            // category.
            if (Device.RuntimePlatform == "Android")
            {
                (this.BindingContext as BranchDetailsPageModel).UpdateProductSelectedCategory(e.CenterItemIndex);
            }
        }
        private void ServicesCollectionView_Scrolled(object sender, ItemsViewScrolledEventArgs e)
        {
            if (Device.RuntimePlatform == "Android")
            {
                (this.BindingContext as BranchDetailsPageModel).UpdateServiceSelectedCategory(e.CenterItemIndex);
            }
        }

        private async void tabView_PositionChanged(object sender, PositionChangedEventArgs e)
        {
            // The handler is async void, so the tab change does not wait for it; the 250 ms pause
            // means SelectedTabIndex is read only after that delay.
            await Task.Delay(250);
            // Any exception, such as a null model or an out-of-range tab index, is caught and
            // ignored.
            try
            {
                BranchDetailsPageModel model = this.BindingContext as BranchDetailsPageModel;
                // The selected tab counts as products only when its header equals
                // Utils.GetMenuFirstTab(); any other tab is treated as services.
                if (tabView.ItemSource[tabView.SelectedTabIndex].HeaderText == Utils.GetMenuFirstTab())
                {
                    model.UpdateProductSelectedCategory(model.firstProductIndex);
                }
                else
                {
                    model.UpdateServiceSelectedCategory(model.firstServiceIndex);
                }
            }
            catch (Exception)
            {
            }
        }
        //For Search Page
        private void CustomEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            (this.BindingContext as BranchDetailsPageModel).UpdateListBySearchTextCommand.Execute(null);
        }
    }
}
