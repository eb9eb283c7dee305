/*
 * Shows a single product passed in at navigation and opens its images in a popup. Init stores the
 * product and uses the short description when the full one is empty. Image taps push an
 * ImagePopupPage through the popup service, and any popups still open are closed when the page
 * disappears.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Rg.Plugins.Popup.Services;
using VisitorUserApp.Page.PopUp;
using VisitorUserApp.ViewModel.Menu;
using Xamarin.Forms;

namespace VisitorUserApp.PageModel.NearbyPromo
{
    public class PromoBranchProductDetailPageModel : BasePageModel
    {
        ICommand _popImageCommand;
        public ICommand PopImageCommand
        {
            get => _popImageCommand;
            set
            {
                if (Equals(_popImageCommand, value))
                {
                    return;
                }
                _popImageCommand = value;
                RaisePropertyChanged("PopImageCommand");
            }
        }
        ProductViewModel _product;
        public ProductViewModel Product
        {
            get => _product;
            set
            {
                if (Equals(_product, value))
                {
                    return;
                }
                _product = value;
                RaisePropertyChanged("Product");
            }
        }

        public PromoBranchProductDetailPageModel()
        {
            // The command parameter is converted with ToString and used as the URL of the image to
            // show.
            PopImageCommand = new Command(async imageUrl => await PopImageAsync(imageUrl.ToString()));
        }

        public override void Init(object initData)
        {
            base.Init(initData);
            if (initData is ProductViewModel product)
            {
                Product = product;
                // The fallback is written onto the passed product object itself, so anything else
                // holding that object sees the changed description.
                if (string.IsNullOrEmpty(Product.FullDescription))
                {
                    Product.FullDescription = Product.ShortDescription;
                }
            }
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
        }

        async Task PopImageAsync(string url)
        {
            if (!PressEnabled)
            {
                return;
            }
            PressEnabled = false;
            // While the push is in progress, PressEnabled stays off, so a second tap cannot open
            // another popup.
            await PopupNavigation.Instance.PushAsync(new ImagePopupPage(url));
            PressEnabled = true;
        }

        protected async override void ViewIsDisappearing(object sender, EventArgs e)
        {
            base.ViewIsDisappearing(sender, e);
            // Closing every open popup keeps an image opened here from staying on top of the next
            // page.
            if (PopupNavigation.Instance.PopupStack.Any())
                await PopupNavigation.Instance.PopAllAsync();
        }
    }
}
