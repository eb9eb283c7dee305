/*
 * Shows the details of one retail appointment and lets the user cancel it or edit its products.
 * Init stores the RetailAppointmentViewModel passed in by navigation and works out whether host
 * details and cancelling are offered. Each time the view appears, the page model rebuilds one
 * tappable row per product in the page's service layout, then recomputes the subtotal and SST text
 * from product prices and quantities. Tapping a row of a pending appointment opens
 * EditProductPageModel, and ReverseInit copies the edited quantity back. Init must run before the
 * view appears, because both rebuilds read Appointment.Products.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using FreshMvvm;
using VisitorUserApp.Abstractions;
using VisitorUserApp.DTO.Booking;
using VisitorUserApp.DTO.Company;
using VisitorUserApp.Page.Booking;
using VisitorUserApp.Resources.Language;
using VisitorUserApp.ViewModel.Appointment;
using VisitorUserApp.ViewModel.Menu;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace VisitorUserApp.PageModel.Booking
{
    /// <summary>
    /// Every bindable property below uses the same pattern: the setter returns early when the value
    /// is unchanged, so a change notification is raised only on a real change. Strings are compared
    /// ordinally and objects with Equals.
    /// </summary>
    public class RetailBookingDetailPageModel : BasePageModel
    {
        /// <summary>
        /// Injected through the constructor and used only to cancel the appointment.
        /// </summary>
        private readonly IBookingService _bookingService;
        private string locationName;

        public string LocationName
        {
            get => locationName;
            set
            {
                if (string.Equals(locationName, value, StringComparison.Ordinal)) return;
                locationName = value;
                RaisePropertyChanged(nameof(LocationName));
            }
        }

        /// <summary>
        /// Source for every derived value on this page; set by Init and read by the cancel, rebuild
        /// and total logic.
        /// </summary>
        private RetailAppointmentViewModel appointment;

        public RetailAppointmentViewModel Appointment
        {
            get => appointment;
            set
            {
                if (Equals(appointment, value)) return;
                appointment = value;
                RaisePropertyChanged(nameof(Appointment));
            }
        }

        private System.Windows.Input.ICommand cancelAppointmentCommand;

        public System.Windows.Input.ICommand CancelAppointmentCommand
        {
            get => cancelAppointmentCommand;
            set
            {
                if (Equals(cancelAppointmentCommand, value)) return;
                cancelAppointmentCommand = value;
                RaisePropertyChanged(nameof(CancelAppointmentCommand));
            }
        }

        private bool hostVisibility;

        public bool HostVisibility
        {
            get => hostVisibility;
            set
            {
                if (hostVisibility == value) return;
                hostVisibility = value;
                RaisePropertyChanged(nameof(HostVisibility));
            }
        }

        /// <summary>
        /// Computed once in Init from status, end time and payment state.
        /// </summary>
        private bool cancelAvailable;

        public bool CancelAvailable
        {
            get => cancelAvailable;
            set
            {
                if (cancelAvailable == value) return;
                cancelAvailable = value;
                RaisePropertyChanged(nameof(CancelAvailable));
            }
        }

        private string totalPrice;

        public string TotalPrice
        {
            get => totalPrice;
            set
            {
                if (string.Equals(totalPrice, value, StringComparison.Ordinal)) return;
                totalPrice = value;
                RaisePropertyChanged(nameof(TotalPrice));
            }
        }

        private string deliveryFee;

        public string DeliveryFee
        {
            get => deliveryFee;
            set
            {
                if (string.Equals(deliveryFee, value, StringComparison.Ordinal)) return;
                deliveryFee = value;
                RaisePropertyChanged(nameof(DeliveryFee));
            }
        }

        private string discountedValue;

        public string DiscountedValue
        {
            get => discountedValue;
            set
            {
                if (string.Equals(discountedValue, value, StringComparison.Ordinal)) return;
                discountedValue = value;
                RaisePropertyChanged(nameof(DiscountedValue));
            }
        }

        private string memberDiscountValue;

        public string MemberDiscountValue
        {
            get => memberDiscountValue;
            set
            {
                if (string.Equals(memberDiscountValue, value, StringComparison.Ordinal)) return;
                memberDiscountValue = value;
                RaisePropertyChanged(nameof(MemberDiscountValue));
            }
        }

        private string totalSST;

        public string TotalSST
        {
            get => totalSST;
            set
            {
                if (string.Equals(totalSST, value, StringComparison.Ordinal)) return;
                totalSST = value;
                RaisePropertyChanged(nameof(TotalSST));
            }
        }

        private string grandTotal;

        public string GrandTotal
        {
            get => grandTotal;
            set
            {
                if (string.Equals(grandTotal, value, StringComparison.Ordinal)) return;
                grandTotal = value;
                RaisePropertyChanged(nameof(GrandTotal));
            }
        }

        /// <summary>
        /// Set from the app-wide SST option in the constructor and refreshed in
        /// CalculateTotalPrice.
        /// </summary>
        private bool sstVisibility;

        public bool SSTVisibility
        {
            get => sstVisibility;
            set
            {
                if (sstVisibility == value) return;
                sstVisibility = value;
                RaisePropertyChanged(nameof(SSTVisibility));
            }
        }

        /// <summary>
        /// Switched on by CalculateTotalPrice when the appointment carries a delivery fee; this
        /// class never sets it back to false.
        /// </summary>
        private bool deliveryFeeVisibility;

        public bool DeliveryFeeVisibility
        {
            get => deliveryFeeVisibility;
            set
            {
                if (deliveryFeeVisibility == value) return;
                deliveryFeeVisibility = value;
                RaisePropertyChanged(nameof(DeliveryFeeVisibility));
            }
        }

        private bool discountedValueVisibility;

        public bool DiscountedValueVisibility
        {
            get => discountedValueVisibility;
            set
            {
                if (discountedValueVisibility == value) return;
                discountedValueVisibility = value;
                RaisePropertyChanged(nameof(DiscountedValueVisibility));
            }
        }

        private bool hasMemberDiscount;

        public bool HasMemberDiscount
        {
            get => hasMemberDiscount;
            set
            {
                if (hasMemberDiscount == value) return;
                hasMemberDiscount = value;
                RaisePropertyChanged(nameof(HasMemberDiscount));
            }
        }

        private string memberDiscountTitle;

        public string MemberDiscountTitle
        {
            get => memberDiscountTitle;
            set
            {
                if (string.Equals(memberDiscountTitle, value, StringComparison.Ordinal)) return;
                memberDiscountTitle = value;
                RaisePropertyChanged(nameof(MemberDiscountTitle));
            }
        }

        public RetailBookingDetailPageModel(IBookingService bookingService)
        {
            _bookingService = bookingService;
            // The command runs the async cancel flow from a lambda, so the caller does not await
            // it.
            CancelAppointmentCommand = new Command(async () =>
            {
                await CancelAppointmentAsync();
            });

            // Sets the SST flag before any appointment is loaded, so bindings have a value on
            // first display.
            SSTVisibility = Utils.GetSSTOption();
        }

        private async Task CancelAppointmentAsync()
        {
            // DisplayAlert returns true only when the accept button (OK) is chosen; any other
            // answer leaves the appointment untouched.
            if (await CurrentPage.DisplayAlert(AppResources.Confirmation, AppResources.ConfirmCancel,
                AppResources.OK, AppResources.Cancel))
            {
                // The using block disposes the loading dialog at the end; HideLoading is also
                // called explicitly so the error alert is not shown under the spinner.
                using (UserDialogs.Instance.Loading(AppResources.Loading))
                {
                    // Only the Id is filled in on the DTO sent to the service.
                    var param = new RetailAppointmentDTO();
                    param.Id = Appointment.Id;
                    var response = await _bookingService.CancelRetailAppointment(param);
                    UserDialogs.Instance.HideLoading();
                    // A true response pops back to the previous page; false keeps the user here
                    // with a generic error.
                    if (response)
                    {
                        await CoreMethods.PopPageModel();
                    }
                    else
                    {
                        await CurrentPage.DisplayAlert(AppResources.Error, AppResources.SomethingWentWrong,
                            AppResources.OK);
                    }
                }
            }
        }

        /// <summary>
        /// Receives data when a page pushed from here pops with a result. A ProductViewModel from
        /// the edit page updates the quantity of the matching product, and the next ViewIsAppearing
        /// redraws the rows and totals.
        /// </summary>
        public override void ReverseInit(object returnedData)
        {
            base.ReverseInit(returnedData);
            if (returnedData is ProductViewModel vm)
            {
                // Products are matched by Id, and only SelectedQuantity is copied from the
                // returned model.
                var indexOf = Appointment.Products.FirstOrDefault(x => x.Id == vm.Id);
                indexOf.SelectedQuantity = vm.SelectedQuantity;
            }
        }

        public override void Init(object initData)
        {
            base.Init(initData);
            // Any initData of another type is ignored and leaves Appointment unset.
            if (initData is RetailAppointmentViewModel vm)
            {
                Appointment = vm;
                // Removes every semicolon from Remarks on the passed-in view model itself, so
                // "a;b;" becomes "ab".
                Appointment.Remarks = Appointment.Remarks.Replace(";", "");
                // Host details show only when the first product is a service product and Staff has
                // a non-empty Id. A null Products or Staff makes the condition false through the
                // null-conditional operators.
                HostVisibility = Appointment.Products?.FirstOrDefault()?.ProductType == ProductType.ServiceProduct &&
                                   !string.IsNullOrEmpty(Appointment.Staff?.Id);
                // Status is compared case-insensitively against "pending" and "approved", and the
                // end time must not have passed in local time. For example, an approved booking
                // ending at 10:00 is cancellable at 09:00 but not at 10:01.
                CancelAvailable = (vm.Status.ToLower() == "pending" ||
                                   vm.Status.ToLower() == "approved")
                                  && vm.EndTime >= DateTime.Now;
                // A paid appointment can never be cancelled here, whatever its status.
                if (vm.IsPaid)
                {
                    CancelAvailable = false;
                }
            }
        }
        
        /// <summary>
        /// Rows are rebuilt before totals, and both run on every appearance, including a return
        /// from the edit page.
        /// </summary>
        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            BuildServiceSelected();
            CalculateTotalPrice();
        }

        void CalculateTotalPrice()
        {
            // With no products, nothing is recalculated, and the price fields keep whatever values
            // they had before.
            if (Appointment.Products.Count > 0)
            {
                // Each price string is reduced to its numeric part by Utils, parsed with the
                // invariant culture and multiplied by its quantity. For example, 10.50 × 2 plus
                // 5.00 × 1 gives 26.00.
                var subTotal = Appointment.Products.Sum(x =>
                    decimal.Parse(Utils.GetMoneyValueOnly(x.SellingPrice), CultureInfo.InvariantCulture) * x.SelectedQuantity);

                // The SST multiplier comes from Utils, and the result is rounded to 2 places with
                // decimal's default banker's rounding. A multiplier of 0.06 on 26.00 would give
                // 1.56.
                var sst = Math.Round(subTotal * Utils.GetSSTPercentage(), 2);

                // The decimal keeps its scale when formatted, so the text reads as the currency
                // code followed by 26.00, not 26.
                TotalPrice = $"{Utils.GetCurrencyCode()} {subTotal}";
                TotalSST = $"{Utils.GetCurrencyCode()} {sst}";
                // The grand total is taken as-is from the appointment, not derived from the
                // subtotal and SST above.
                GrandTotal = Appointment.GrandTotal;
                SSTVisibility = Utils.GetSSTOption();

                // Member discount, delivery fee and discount values are shown as the strings
                // stored on the appointment, with no recalculation.
                if (!string.IsNullOrEmpty(Appointment.MemberDiscount))
                {
                    MemberDiscountValue = Appointment.MemberDiscount;
                    HasMemberDiscount = true;
                    MemberDiscountTitle = $"{AppResources.MemberDiscount}:";
                }

                if (!string.IsNullOrEmpty(Appointment.DeliveryFee))
                {
                    DeliveryFeeVisibility = true;
                    DeliveryFee = Appointment.DeliveryFee;
                }
                
                if (!string.IsNullOrEmpty(Appointment.DiscountValue))
                {
                    DiscountedValueVisibility = true;
                    DiscountedValue = Appointment.DiscountValue;
                }
            }
        }

        /// <summary>
        /// Does nothing unless the current page is a RetailBookingDetailPage. The layout is cleared
        /// first, so repeated appearances do not duplicate rows.
        /// </summary>
        public void BuildServiceSelected()
        {
            var pageRef = CurrentPage as RetailBookingDetailPage;
            if (pageRef == null)
            {
                return;
            }

            pageRef._serviceLayout.Children.Clear();
            foreach (var item in Appointment.Products)
            {
                var grid = BuildSingleServiceUI(item);
                pageRef._serviceLayout.Children.Add(grid);
            }
        }

        /// <summary>
        /// Builds a three-column row: quantity badge, product name in the stretching middle column,
        /// and line amount.
        /// </summary>
        public Grid BuildSingleServiceUI(ProductViewModel vm)
        {
            var grid = new Grid
            {
                Padding = new Thickness(10),
                BackgroundColor = Utils.GetRetailAppointmentTimeslotColor(false),
                ColumnDefinitions = new ColumnDefinitionCollection()
                {
                    new ColumnDefinition{Width = GridLength.Auto},
                    new ColumnDefinition{Width = GridLength.Star},
                    new ColumnDefinition{Width = GridLength.Auto},
                }
            };

            // The frame gets a shadow only on Android.
            var quantityFrame = new Frame
            {
                HasShadow = Device.RuntimePlatform == Device.Android,
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(3),
                BorderColor = Utils.GetMyButtonColor(),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 18,
                WidthRequest = 18,
                Content = new Label
                {
                    Text = vm.SelectedQuantity.ToString(),
                    TextColor = Utils.GetMyButtonColor(),
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                }
            };

            grid.Children.Add(quantityFrame, 0, 0);

            var nameLabel = new Label
            {
                Text = vm.Name,
                TextColor = Utils.GetMyButtonColor(),
                FontFamily = "BoldSFProDisplay",
                FontSize = 17,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start
            };

            grid.Children.Add(nameLabel, 1, 0);

            // The line amount uses the same parse-and-multiply formula as CalculateTotalPrice, so
            // the rows add up to TotalPrice.
            var amountLabel = new Label
            {
                Text = $"{Utils.GetCurrencyCode()} {decimal.Parse(Utils.GetMoneyValueOnly(vm.SellingPrice), CultureInfo.InvariantCulture) * vm.SelectedQuantity}",
                TextColor = Utils.GetMyTextColor(),
                FontFamily = "RegularPoppins",
                FontSize = 17,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HorizontalTextAlignment = TextAlignment.End
            };

            grid.Children.Add(amountLabel,2 ,0);
            
            grid.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    // PressEnabled blocks further taps while one is being handled, so a double tap
                    // cannot push the edit page twice. It is reset only after the push has been
                    // awaited.
                    if (!PressEnabled)
                    {
                        return;
                    }

                    PressEnabled = false;
                    // Products can be edited only while the appointment is pending, comparing the
                    // status case-insensitively with the enum name. For any other status or
                    // product type, the tap does nothing.
                    if (Appointment.Status.ToLower() == AppointmentStatus.Pending.ToString().ToLower())
                    {
                        if (vm.ProductType == ProductType.NormalProduct || vm.ProductType == ProductType.Reservation)
                        {
                            // The edit page receives the appointment Id and the same product view
                            // model instance shown in this row.
                            var param = new AppointmentProductViewModel();
                            param.AppointmentId = Appointment.Id;
                            param.ProductViewModel = vm;
                            await CoreMethods.PushPageModel<PageModel.Menu.EditProductPageModel>(param);
                        }
                    }

                    PressEnabled = true;
                })
            });
            
            return grid;
        }
    }
}
