/*
 * Lists the staff who can perform the appointment's first product and forwards the appointment,
 * with the chosen staff set, to SelectAppointmentDatePageModel. Init stores the appointment and
 * its first product, and ViewIsAppearing loads the list from the company service while it is
 * empty. Picking a crew member sets Appointment.Staff before the push, so the date page requests
 * that person's slots. PressEnabled, defined in the base class, blocks repeated taps while
 * navigation is awaited.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using VisitorUserApp.Abstractions.Company;
using VisitorUserApp.DTO.Company;
using VisitorUserApp.Resources.Language;
using VisitorUserApp.ViewModel.Appointment;
using VisitorUserApp.ViewModel.Booking;
using VisitorUserApp.ViewModel.Menu;
using Xamarin.Forms;

namespace VisitorUserApp.PageModel.Appointment
{
    public class SelectServiceCrewPageModel : BasePageModel
    {
        private readonly ICompanyService _companyService;
        /// <summary>
        /// Only the first product of the appointment decides which staff are listed.
        /// </summary>
        private ProductViewModel _selectedProduct;

        private ICommand _selectCrewCommand;
        public ICommand SelectCrewCommand
        {
            get => _selectCrewCommand;
            set
            {
                if (Equals(_selectCrewCommand, value))
                {
                    return;
                }

                _selectCrewCommand = value;
                RaisePropertyChanged(nameof(SelectCrewCommand));
            }
        }

        private RetailStaffViewModel _selectedCrew;
        public RetailStaffViewModel SelectedCrew
        {
            get => _selectedCrew;
            set
            {
                if (Equals(_selectedCrew, value))
                {
                    return;
                }

                _selectedCrew = value;
                RaisePropertyChanged(nameof(SelectedCrew));
            }
        }

        private ObservableCollection<RetailStaffViewModel> _staffs =
            new ObservableCollection<RetailStaffViewModel>();

        public ObservableCollection<RetailStaffViewModel> Staffs
        {
            get => _staffs;
            set
            {
                if (Equals(Staffs, value))
                {
                    return;
                }

                _staffs = value;
                RaisePropertyChanged(nameof(Staffs));
            }
        }

        private RetailAppointmentViewModel Appointment;

        public SelectServiceCrewPageModel(ICompanyService companyService)
        {
            _companyService = companyService;

            SelectCrewCommand = new Command(async () => { await SelectCrewAsync(); });
        }


        private async Task SelectCrewAsync()
        {
            // Resetting SelectedCrew to null after navigation can run this command again, so a
            // null selection is ignored.
            if (SelectedCrew == null)
            {
                return;
            }

            if (!PressEnabled)
            {
                return;
            }

            using (UserDialogs.Instance.Loading(AppResources.Loading))
            {
                PressEnabled = false;

                // Set before the push so the appointment handed to the date page carries the
                // chosen staff.
                Appointment.Staff = SelectedCrew;

                await CoreMethods.PushPageModel<SelectAppointmentDatePageModel>(Appointment, false, true);

                // Clearing the selection lets the same person be picked again after returning,
                // since the setter ignores an unchanged value.
                SelectedCrew = null;

                PressEnabled = true;
                UserDialogs.Instance.HideLoading();
            }
        }

        public override void Init(object initData)
        {
            base.Init(initData);
            
            if (initData is RetailAppointmentViewModel)
            {
                Appointment = initData as RetailAppointmentViewModel;
                _selectedProduct = Appointment.Products.FirstOrDefault();
            }
        }

        protected override async void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);

            // Loads once per page instance as long as the list has entries. If the service returns
            // nobody and the surprise option is off, the list stays empty and the fetch repeats on
            // every appearance.
            if (Staffs.Count == 0)
            {
                await LoadAllAvailableStaff();
            }
        }

        private async Task LoadAllAvailableStaff()
        {
            using (UserDialogs.Instance.Loading(AppResources.Loading))
            {
                var productDTO = new ProductDTO();
                productDTO.Id = _selectedProduct.Id;

                var result = await _companyService.GetServiceCrewByProductId(productDTO);

                var tempStaffs = new List<RetailStaffViewModel>();
                if (result.Count > 0)
                {
                    // Clear runs only for a non-empty reply, but Staffs is replaced below in every
                    // case, so old entries never survive a reload.
                    Staffs.Clear();

                    foreach (var item in result)
                    {
                        // Numeric Ids become strings here. The photo URL is plain concatenation
                        // with no separator added, so the domain value must end where the stored
                        // path begins.
                        var staffs = new RetailStaffViewModel
                        {
                            Id = item.Id.ToString(),
                            Name = item.Name,
                            JobTitle = item.JobTitle,
                            PhotoUrl = Utils.GetPhotoDomain() + item.PhotoUrl
                        };

                        tempStaffs.Add(staffs);
                    }
                }

                // When the option is on, the entry from Utils.GetEmptyStaff is appended after all
                // real staff, so it is the last item shown.
                if (Utils.GetSupriseMeOption())
                {
                    var emptyStaff = Utils.GetEmptyStaff();
                    tempStaffs.Add(emptyStaff);
                }

                // A new collection is assigned rather than filled in place, so the view receives a
                // single change notification.
                Staffs = new ObservableCollection<RetailStaffViewModel>(tempStaffs);
                UserDialogs.Instance.HideLoading();
            }
        }
    }
}
