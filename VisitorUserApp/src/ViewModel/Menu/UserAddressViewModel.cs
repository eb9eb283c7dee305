/*
 * Represents one saved delivery address and carries two commands that pass the address to the page
 * model behind the delivery address selection page. When either command runs, it looks at the
 * topmost modal page. Only if that page is a NavigationPage whose current page is a
 * SelectDeliveryAddressPage bound to a SelectDeliveryAddressPageModel does it hand this instance
 * to that page model's matching command. In every other case it only shows and hides a loading
 * dialog.
 */
using System.Linq;
using System.Windows.Input;

using Xamarin.Forms;
using VisitorUserApp.Page.Menu;
using VisitorUserApp.PageModel.Menu;
using VisitorUserApp.Resources.Language;
using Acr.UserDialogs;

namespace VisitorUserApp.ViewModel.Menu
{
    public class UserAddressViewModel
    {
        public int Id { get; set; }
        public string Label { get; set; }
        public string AppSub { get; set; }
        public string UserAccountId { get; set; }
        public string Address { get; set; }
        public string PostalCode { get; set; }
        public string SelectedCity { get; set; }
        public string SelectedState { get; set; }
        public int SelectedCityId { get; set; }
        public int SelectedStateId { get; set; }
        public ICommand EditCommand { get; set; }
        public ICommand SelectAddressCommand { get; set; }


        public UserAddressViewModel()
        {
            // The edit and select commands use the same lookup chain; they differ only in which
            // page model command receives the address.
            EditCommand = new Command(() =>
            {
                // The loading dialog is shown at once, and leaving the using block disposes it,
                // even if the forwarded command throws.
                using (UserDialogs.Instance.Loading(AppResources.Loading, null, null, true))
                {
                    // LastOrDefault gives the most recently pushed modal page, or null when no
                    // modal is open, so the pattern match fails and nothing is forwarded.
                    if (Application.Current.MainPage.Navigation.ModalStack.LastOrDefault() is NavigationPage navigationPage)
                    {
                        if (navigationPage.CurrentPage is SelectDeliveryAddressPage selectDeliveryAddressPage)
                        {
                            if (selectDeliveryAddressPage.BindingContext is SelectDeliveryAddressPageModel pageModel)
                            {
                                // This address is passed as the command parameter, so the page
                                // model acts on this particular entry.
                                pageModel.EditAddressCommand.Execute(this);
                            }
                        }
                    }
                    // The dialog is also hidden directly here, before the using block disposes it.
                    UserDialogs.Instance.HideLoading();
                }
            });

            // Same lookup as EditCommand, but it forwards to the page model's
            // SelectAddressCommand.
            SelectAddressCommand = new Command(() =>
            {
                using (UserDialogs.Instance.Loading(AppResources.Loading, null, null, true))
                {
                    if (Application.Current.MainPage.Navigation.ModalStack.LastOrDefault() is NavigationPage navigationPage)
                    {
                        if (navigationPage.CurrentPage is SelectDeliveryAddressPage selectDeliveryAddressPage)
                        {
                            if (selectDeliveryAddressPage.BindingContext is SelectDeliveryAddressPageModel pageModel)
                            {
                                pageModel.SelectAddressCommand.Execute(this);
                            }
                        }
                    }
                    UserDialogs.Instance.HideLoading();
                }
            });
        }
    }
}
