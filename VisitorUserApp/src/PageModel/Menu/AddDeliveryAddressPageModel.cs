/*
 * Backs a page that either adds a new delivery address or edits or deletes an existing one handed
 * over at navigation. Init copies an existing address into the bindable fields and shows the
 * remove option. Each time the view appears, the state and city catalogue is reloaded from the
 * user service into States, and if a city id is already known, the matching state and city names
 * are filled in. The user picks a state and then a city from action sheets built from States. On
 * save, the fields are checked, the chosen names are mapped back to a city id by
 * GetSelectedCityId, and the add or edit call is made before the page is popped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using VisitorUserApp.Abstractions.Auth;
using VisitorUserApp.DTO.Auth;
using VisitorUserApp.ViewModel.Menu;
using VisitorUserApp.ViewModel.Shared;
using Xamarin.Forms;

namespace VisitorUserApp.PageModel.Menu
{
    public class AddDeliveryAddressPageModel : BasePageModel
    {
        readonly IUserService _userService;
        /// <summary>
        /// Decides the page's mode: null means a new address is being added, and non-null means
        /// edit mode. In edit mode its Id is sent by both the edit and delete calls.
        /// </summary>
        UserAddressViewModel _selectedAddress;
        public UserAddressViewModel SelectedAddress
        {
            get => _selectedAddress;
            set
            {
                // Each setter ignores a value equal to the current one, so bindings only hear
                // PropertyChanged on a real change.
                if (Equals(_selectedAddress, value))
                {
                    return;
                }
                _selectedAddress = value;
                RaisePropertyChanged("SelectedAddress");
            }
        }
        ICommand _saveAddressCommand;
        public ICommand SaveAddressCommand
        {
            get => _saveAddressCommand;
            set
            {
                if (Equals(_saveAddressCommand, value))
                {
                    return;
                }
                _saveAddressCommand = value;
                RaisePropertyChanged("SaveAddressCommand");
            }
        }
        ICommand _getStateCityCommand;
        public ICommand GetStateCityCommand
        {
            get => _getStateCityCommand;
            set
            {
                if (Equals(_getStateCityCommand, value))
                {
                    return;
                }
                _getStateCityCommand = value;
                RaisePropertyChanged("GetStateCityCommand");
            }
        }
        ICommand _showStateCommand;
        public ICommand ShowStateCommand
        {
            get => _showStateCommand;
            set
            {
                if (Equals(_showStateCommand, value))
                {
                    return;
                }
                _showStateCommand = value;
                RaisePropertyChanged("ShowStateCommand");
            }
        }
        ICommand _showCityCommand;
        public ICommand ShowCityCommand
        {
            get => _showCityCommand;
            set
            {
                if (Equals(_showCityCommand, value))
                {
                    return;
                }
                _showCityCommand = value;
                RaisePropertyChanged("ShowCityCommand");
            }
        }
        ICommand _deleteAddressCommand;
        public ICommand DeleteAddressCommand
        {
            get => _deleteAddressCommand;
            set
            {
                if (Equals(_deleteAddressCommand, value))
                {
                    return;
                }
                _deleteAddressCommand = value;
                RaisePropertyChanged("DeleteAddressCommand");
            }
        }
        string _label;
        public string Label
        {
            get => _label;
            set
            {
                if (string.Equals(_label, value, StringComparison.Ordinal))
                {
                    return;
                }
                _label = value;
                RaisePropertyChanged("Label");
            }
        }
        string _address;
        public string Address
        {
            get => _address;
            set
            {
                if (string.Equals(_address, value, StringComparison.Ordinal))
                {
                    return;
                }
                _address = value;
                RaisePropertyChanged("Address");
            }
        }
        /// <summary>
        /// Starts as an empty list and is refilled in place by GetStateCityAsync with Clear and
        /// Add, so a reload does not go through this setter or raise PropertyChanged. The other
        /// methods read it directly to find states and cities by name.
        /// </summary>
        List<StateViewModel> _states = new List<StateViewModel>();
        public List<StateViewModel> States
        {
            get => _states;
            set
            {
                // Compares through the getter; for lists this is reference equality, so only
                // assigning the same list instance is ignored.
                if (Equals(States, value))
                {
                    return;
                }
                _states = value;
                RaisePropertyChanged("States");
            }
        }
        string _postcode;
        public string Postcode
        {
            get => _postcode;
            set
            {
                if (string.Equals(_postcode, value, StringComparison.Ordinal))
                {
                    return;
                }
                _postcode = value;
                RaisePropertyChanged("Postcode");
            }
        }
        /// <summary>
        /// Zero means no city has been resolved. GetSelectedCityId resets it to zero and sets it
        /// only on a match, and both save paths stop when it is still zero.
        /// </summary>
        int _cityId;
        public int CityId
        {
            get => _cityId;
            set
            {
                if (_cityId == value)
                {
                    return;
                }
                _cityId = value;
                RaisePropertyChanged("CityId");
            }
        }
        /// <summary>
        /// Holds a city name, not an id. Save maps it back to an id by looking it up under
        /// SelectedState.
        /// </summary>
        string _selectedCity;
        public string SelectedCity
        {
            get => _selectedCity;
            set
            {
                if (string.Equals(_selectedCity, value, StringComparison.Ordinal))
                {
                    return;
                }
                _selectedCity = value;
                RaisePropertyChanged("SelectedCity");
            }
        }
        /// <summary>
        /// Holds a state name that is matched exactly against StateName wherever a state is looked
        /// up.
        /// </summary>
        string _selectedState;
        public string SelectedState
        {
            get => _selectedState;
            set
            {
                if (string.Equals(_selectedState, value, StringComparison.Ordinal))
                {
                    return;
                }
                _selectedState = value;
                RaisePropertyChanged("SelectedState");
            }
        }
        /// <summary>
        /// Set to true only by Init when an existing address is passed, so the remove option is
        /// shown only in edit mode.
        /// </summary>
        bool _removeVisibility;
        public bool RemoveVisibility
        {
            get => _removeVisibility;
            set
            {
                if (_removeVisibility == value)
                {
                    return;
                }
                _removeVisibility = value;
                RaisePropertyChanged("RemoveVisibility");
            }
        }

        public AddDeliveryAddressPageModel(IUserService userService)
        {
            _userService = userService;
            // Each command starts its async method without the caller waiting for it. The
            // PressEnabled checks inside the methods are what stop repeated taps from running them
            // twice at once.
            SaveAddressCommand = new Command(async () => await SaveAsync());
            ShowStateCommand = new Command(async () => await ShowStateList());
            ShowCityCommand = new Command(async () => await ShowCityList());
            GetStateCityCommand = new Command(async () => await GetStateCityAsync());
            DeleteAddressCommand = new Command(async () => await DeleteAddressAsync());
        }

        /// <summary>
        /// Removes the address being edited by its Id and then leaves the page. Any exception is
        /// shown as an alert with its message instead of closing the page. PressEnabled is restored
        /// in finally, so a failure still leaves the button usable. This depends on SelectedAddress
        /// being set, which only happens in edit mode.
        /// </summary>
        async Task DeleteAddressAsync()
        {
            if (!PressEnabled)
            {
                return;
            }
            PressEnabled = false;
            try
            {
                await _userService.RemoveDeliveryAddress(SelectedAddress.Id);
                await CoreMethods.PopPageModel(false, true);
            }
            catch (Exception ex)
            {
                await CurrentPage.DisplayAlert(Resources.Language.AppResources.Alert, ex.Message, Resources.Language.AppResources.OK);
            }
            finally
            {
                PressEnabled = true;
            }
        }

        /// <summary>
        /// The catalogue must be loaded before SetStateCityValue runs, because that method searches
        /// States for the city id.
        /// </summary>
        protected async override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            await GetStateCityAsync();
            SetStateCityValue();
        }

        /// <summary>
        /// Scans every state's cities for the one whose id equals CityId, sets both names from the
        /// first match, and stops. For example, if CityId is 12 and city 12 is in the second state,
        /// SelectedCity and SelectedState become that city's and that state's names. If nothing
        /// matches, the names Init copied are left as they were.
        /// </summary>
        void SetStateCityValue()
        {
            // Zero is the add-mode default, so there is no city to look up.
            if (CityId == 0)
                return;

            foreach (StateViewModel state in States)
            {
                foreach (CityViewModel city in state.Cities)
                {
                    if (city.CityId == CityId)
                    {
                        SelectedCity = city.CityName;
                        SelectedState = state.StateName;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the add path when no address was passed in and the edit path otherwise.
        /// PressEnabled is turned back on after either path returns, including when validation
        /// stops it early.
        /// </summary>
        async Task SaveAsync()
        {
            if (!PressEnabled) return;
            PressEnabled = false;

            if (SelectedAddress == null)
            {
                await AddNewAddress();
            }
            else
            {
                await EditNewAddress();
            }

            PressEnabled = true;
        }

        /// <summary>
        /// Checks the required fields in this order: address, label, postcode, state, city. Only
        /// the first missing one is reported. Unlike the add path, it sends the label and address
        /// exactly as typed.
        /// </summary>
        async Task EditNewAddress()
        {
            if (string.IsNullOrEmpty(Address))
            {
                await CurrentPage.DisplayAlert(Resources.Language.AppResources.Alert, "Address is required", Resources.Language.AppResources.OK);
                return;
            }

            if (string.IsNullOrEmpty(Label))
            {
                await CurrentPage.DisplayAlert(Resources.Language.AppResources.Alert, "Label is required", Resources.Language.AppResources.OK);
                return;
            }

            if (string.IsNullOrEmpty(Postcode))
            {
                await CurrentPage.DisplayAlert(Resources.Language.AppResources.Alert, "Postal Code is required", Resources.Language.AppResources.OK);
                return;
            }

            if (string.IsNullOrEmpty(SelectedState))
            {
                await CurrentPage.DisplayAlert(Resources.Language.AppResources.Alert, "State is required", Resources.Language.AppResources.OK);
                return;
            }

            if (string.IsNullOrEmpty(SelectedCity))
            {
                await CurrentPage.DisplayAlert(Resources.Language.AppResources.Alert, "City is required", Resources.Language.AppResources.OK);
                return;
            }

            // A failed lookup has already shown its own alert and left CityId at zero, so this
            // return needs no further message.
            await GetSelectedCityId();
            if (CityId == 0)
                return;

            UserAddressDTO model = new UserAddressDTO
            {
                Id = SelectedAddress.Id,
                Address = Address,
                Label = Label,
                CityId = CityId,
                PostalCode = Postcode
            };

            await _userService.EditDeliveryAddress(model);

            await CoreMethods.PopPageModel(false, true);
        }

        /// <summary>
        /// Turns the chosen state and city names into a city id. CityId is set to zero first, so a
        /// stale id from Init or an earlier attempt can never be sent. The state is matched by
        /// exact name, and the city is matched case-insensitively, so "abc" matches a city named
        /// "ABC".
        /// </summary>
        async Task GetSelectedCityId()
        {
            CityId = 0;
            StateViewModel state = States.FirstOrDefault(x => x.StateName == SelectedState);

            // Stops with an alert when no state has the selected name or that state's city list is
            // empty.
            if (state == null || state.Cities?.Count <= 0)
            {
                await CurrentPage.DisplayAlert(Resources.Language.AppResources.Alert, "Please select a state first", Resources.Language.AppResources.OK);
                return;
            }

            // Both sides are lowercased, so a difference only in letter case between the selected
            // name and the catalogue name does not cause a mismatch.
            CityViewModel city = state.Cities.FirstOrDefault(x => x.CityName.ToLower() == SelectedCity.ToLower());
            if (city == null)
            {
                await CurrentPage.DisplayAlert(Resources.Language.AppResources.Alert, "Please choose a city", Resources.Language.AppResources.OK);
                return;
            }

            CityId = city.CityId;
        }

        /// <summary>
        /// Same validation as the edit path, except the label is checked before the address. The
        /// new address is sent without an Id.
        /// </summary>
        async Task AddNewAddress()
        {
            if (string.IsNullOrEmpty(Label))
            {
                await CurrentPage.DisplayAlert(Resources.Language.AppResources.Alert, "Label is required", Resources.Language.AppResources.OK);
                return;
            }

            if (string.IsNullOrEmpty(Address))
            {
                await CurrentPage.DisplayAlert(Resources.Language.AppResources.Alert, "Address is required", Resources.Language.AppResources.OK);
                return;
            }

            if (string.IsNullOrEmpty(Postcode))
            {
                await CurrentPage.DisplayAlert(Resources.Language.AppResources.Alert, "Postal Code is required", Resources.Language.AppResources.OK);
                return;
            }

            if (string.IsNullOrEmpty(SelectedState))
            {
                await CurrentPage.DisplayAlert(Resources.Language.AppResources.Alert, "State is required", Resources.Language.AppResources.OK);
                return;
            }

            if (string.IsNullOrEmpty(SelectedCity))
            {
                await CurrentPage.DisplayAlert(Resources.Language.AppResources.Alert, "City is required", Resources.Language.AppResources.OK);
                return;
            }

            await GetSelectedCityId();
            if (CityId == 0)
                return;


            // Label and address are stored upper-cased, so a label typed as "Home" is sent as
            // "HOME". The postcode is sent as typed.
            UserAddressDTO model = new UserAddressDTO
            {
                Label = Label.ToUpper(),
                Address = Address.ToUpper(),
                PostalCode = Postcode,
                CityId = CityId,
            };


            await _userService.AddUserDeliveryAddress(model);


            await CoreMethods.PopPageModel(false, true);
        }

        /// <summary>
        /// Only a UserAddressViewModel switches the page into edit mode. Any other init data,
        /// including null, leaves the page in add mode with empty fields.
        /// </summary>
        public override void Init(object initData)
        {
            base.Init(initData);
            if (initData is UserAddressViewModel)
            {
                SelectedAddress = (UserAddressViewModel)initData;
                if (SelectedAddress != null)
                {
                    Address = SelectedAddress.Address;
                    Label = SelectedAddress.Label;
                    Postcode = SelectedAddress.PostalCode;
                    // Copying the id lets SetStateCityValue work the names out again from the
                    // freshly loaded catalogue when the view appears. That overrides the copied
                    // names whenever the id is found.
                    CityId = SelectedAddress.SelectedCityId;
                    SelectedCity = SelectedAddress.SelectedCity;
                    SelectedState = SelectedAddress.SelectedState;
                    RemoveVisibility = true;
                }
            }
        }

        /// <summary>
        /// Shows a loading dialog while the user service returns the catalogue. It then rebuilds
        /// States as new state view models, each holding new city view models that copy only the
        /// ids and names.
        /// </summary>
        async Task GetStateCityAsync()
        {
            using (UserDialogs.Instance.Loading(Resources.Language.AppResources.Loading))
            {
                // Clearing happens before the request, so States is empty while the request is
                // outstanding. If the request throws, States stays empty.
                States.Clear();
                var list = await _userService.GetStateCity();
                foreach (var state in list)
                {
                    StateViewModel stateViewModel = new StateViewModel
                    {
                        StateId = state.StateId,
                        StateName = state.StateName
                    };

                    foreach (var city in state.Cities)
                    {
                        CityViewModel cityViewModel = new CityViewModel
                        {
                            CityId = city.CityId,
                            CityName = city.CityName
                        };

                        stateViewModel.Cities.Add(cityViewModel);
                    }

                    States.Add(stateViewModel);
                }
            }
        }

        /// <summary>
        /// Offers the state names in an action sheet. A choice other than cancel or an empty result
        /// becomes SelectedState. Any exception from building or showing the sheet is swallowed,
        /// and the selection is left unchanged.
        /// </summary>
        async Task ShowStateList()
        {
            if (States?.Count == 0)
            {
                return;
            }

            try
            {
                string[] stateArr = States.Select(x => x.StateName).ToArray();

                // The same text is passed as the cancel button and compared with the result, which
                // is how a cancel is detected.
                string cancel = "Cancel";

                string result = await CurrentPage.DisplayActionSheet("Choose a state", cancel, null, stateArr);

                if (result != cancel && !string.IsNullOrEmpty(result))
                {
                    var prevState = SelectedState;

                    SelectedState = result;

                    // The city is cleared only when the state actually changes. Switching from
                    // state A to state B drops the old city, while picking A again keeps it.
                    if (prevState != SelectedState)
                        SelectedCity = null;

                }

            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Lists the cities of the currently selected state for the user to pick from.
        /// </summary>
        async Task ShowCityList()
        {
            List<string> cities = new List<string>();

            // An empty catalogue means there is no state to pick, so the user is asked to choose
            // one instead.
            if (States?.Count == 0)
            {
                await CurrentPage.DisplayAlert(Resources.Language.AppResources.Alert, "Please choose a state", Resources.Language.AppResources.OK);
                return;
            }

            StateViewModel selectedState = States.FirstOrDefault(x => x.StateName == SelectedState);
            // Also covers the case where no state has been chosen yet, because then no StateName
            // equals SelectedState.
            if (selectedState == null || selectedState.Cities?.Count == 0)
            {
                await CurrentPage.DisplayAlert(Resources.Language.AppResources.Alert, "No city found", Resources.Language.AppResources.OK);
                return;
            }

            foreach (var city in selectedState.Cities)
            {
                cities.Add(city.CityName);
            }

            try
            {
                string cancel = "Cancel";
                string result = await CurrentPage.DisplayActionSheet("Choose a city", cancel, null, cities.ToArray());

                // Only the name is stored here. It is turned into an id at save time.
                if (result != cancel && !string.IsNullOrEmpty(result))
                {
                    SelectedCity = result;
                }

            }
            catch (Exception)
            {
            }

        }


    }
}
