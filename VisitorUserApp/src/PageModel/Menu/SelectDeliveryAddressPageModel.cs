/*
 * Lists the user's saved delivery addresses and lets the user pick one, edit one, or add a new
 * one. On every appearance the addresses are fetched from the user service and turned into
 * UserAddressViewModel items. Picking an address stores it as the last delivery address in the
 * security token data store and closes the page. Editing and adding both open
 * AddDeliveryAddressPageModel, and the reload on the next appearance picks up their changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using VisitorUserApp.Abstractions.Auth;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.ViewModel.Menu;
using VisitorUserApp.ViewModel.Shared;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace VisitorUserApp.PageModel.Menu
{
    public class SelectDeliveryAddressPageModel : BasePageModel
    {
        /// <summary>
        /// The setter compares with the current value and skips the notification when nothing
        /// changed.
        /// </summary>
        public ObservableCollection<UserAddressViewModel> Addresses
        {
            get => _addresses;
            set
            {
                if (Equals(Addresses, value))
                {
                    return;
                }
                _addresses = value;
                RaisePropertyChanged(nameof(Addresses));
            }
        }
        public ICommand SelectAddressCommand
        {
            get => _selectAddressCommand;
            set
            {
                if (Equals(_selectAddressCommand, value))
                {
                    return;
                }
                _selectAddressCommand = value;
                RaisePropertyChanged(nameof(SelectAddressCommand));
            }
        }
        public ICommand AddAddressCommand
        {
            get => _addAddressCommand;
            set
            {
                if (Equals(_addAddressCommand, value))
                {
                    return;
                }
                _addAddressCommand = value;
                RaisePropertyChanged(nameof(AddAddressCommand));
            }
        }
        public ICommand EditAddressCommand
        {
            get => _editAddressCommand;
            set
            {
                if (Equals(_editAddressCommand, value))
                {
                    return;
                }
                _editAddressCommand = value;
                RaisePropertyChanged(nameof(EditAddressCommand));
            }
        }

        private ObservableCollection<UserAddressViewModel> _addresses = new ObservableCollection<UserAddressViewModel>();
        private ICommand _selectAddressCommand;
        private ICommand _addAddressCommand;
        private ICommand _editAddressCommand;

        private readonly ISecurityTokenDataStore _securityTokenDataStore;
        private readonly IUserService _userService;
        public SelectDeliveryAddressPageModel(ISecurityTokenDataStore securityTokenDataStore, IUserService userService)
        {
            _securityTokenDataStore = securityTokenDataStore;
            _userService = userService;
            // Command parameters are cast straight to UserAddressViewModel. Edit passes the chosen
            // address to the add/edit page, while Add passes true as its init data.
            SelectAddressCommand = new Command<object>(async (vm) => await SelectAddressAsync(((UserAddressViewModel)vm)));
            EditAddressCommand = new Command<object>(async (vm) => await CoreMethods.PushPageModel<AddDeliveryAddressPageModel>(((UserAddressViewModel)vm), false, true));
            AddAddressCommand = new Command(async () => await CoreMethods.PushPageModel<AddDeliveryAddressPageModel>(true));
        }

        /// <summary>
        /// Addresses are reloaded every time, including on return from the add/edit page.
        /// </summary>
        protected async override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            await LoadUserAddress();
        }
        /// <summary>
        /// A loading dialog stays up while the service call and mapping run, and the using block
        /// dismisses it on exit.
        /// </summary>
        private async Task LoadUserAddress()
        {

            using (UserDialogs.Instance.Loading(Resources.Language.AppResources.Loading))
            {
                var getUserAdd =await _userService.GetUserDeliveryAddress();
                var listOfUserAdd = new List<UserAddressViewModel>();
                // Service city and state names and ids map onto the view model's Selected* fields.
                foreach (var add in getUserAdd)
                {
                    var vm = new UserAddressViewModel();
                    vm.Id = add.Id;
                    vm.Address = add.Address;
                    vm.AppSub = add.AppSub;
                    vm.Id = add.Id;
                    vm.Label = add.Label;
                    vm.UserAccountId = add.UserAccountId;
                    vm.PostalCode = add.PostalCode;
                    vm.SelectedCity = add.CityName;
                    vm.SelectedCityId = add.CityId;
                    vm.SelectedState = add.StateName;
                    vm.SelectedStateId = add.StateId;
                    listOfUserAdd.Add(vm);
                }
                // The whole collection is replaced in one step, so the list gets a single
                // Addresses change notification instead of one per item.
                Addresses = new ObservableCollection<UserAddressViewModel>(listOfUserAdd);
                UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// A null selection is ignored. Otherwise the address is saved as the last delivery address
        /// before the page closes.
        /// </summary>
        private async Task SelectAddressAsync(UserAddressViewModel vm)
        {
            if(vm == null)
            {
                return;
            }
            await _securityTokenDataStore.SetLastDeliveryAddress(vm);
            await CoreMethods.PopPageModel(false, true);
        }
    }
}
