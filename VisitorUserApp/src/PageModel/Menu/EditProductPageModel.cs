/*
 * Edits the quantity of a product already booked on an appointment and shows that product's
 * contact links. Init takes an AppointmentProductViewModel and copies its appointment id, product
 * and selected quantity into bindable properties. It then hides the price and rating area for
 * reservations and adds one tappable icon per contact to the page. The add and deduct commands
 * change Quantity and, for normal products, restyle the page's action button directly. UpdateAsync
 * sends the quantity through the booking service and pops back with the product, while contact
 * taps open the phone, mail, browser or maps, ignoring failures.
 */
using FreshMvvm;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using System;
using Xamarin.Essentials;
using System.Windows.Input;
using VisitorUserApp.ViewModel.Menu;
using VisitorUserApp.DTO.Company;
using VisitorUserApp.ViewModel.Shared;
using VisitorUserApp.ViewModel.Appointment;
using VisitorUserApp.Abstractions;
using VisitorUserApp.Page.Menu;
using Acr.UserDialogs;

namespace VisitorUserApp.PageModel.Menu
{
	public class EditProductPageModel : BasePageModel
	{
		/// <summary>
		/// Used only by UpdateAsync, which sends the product id, appointment id and quantity
		/// through it.
		/// </summary>
		private readonly IBookingService _bookingService;

		private ProductViewModel _product;
		/// <summary>
		/// Each setter here returns early when the value is unchanged, so bound views get
		/// PropertyChanged only for real changes.
		/// </summary>
		public ProductViewModel Product
		{
			get
			{
				return _product;
			}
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

		/// <summary>
		/// Starts at 1, but Init overwrites it with the product's SelectedQuantity when it gets
		/// appointment data.
		/// </summary>
		private int _quantity = 1;
		public int Quantity
		{
			get
			{
				return _quantity;
			}
			set
			{
				if (_quantity == value)
				{
					return;
				}

				_quantity = value;
				RaisePropertyChanged("Quantity");
			}
		}

		private ICommand _updateCommand;
		public ICommand UpdateCommand
		{
			get
			{
				return _updateCommand;
			}
			set
			{
				if (Equals(_updateCommand, value))
				{
					return;
				}

				_updateCommand = value;
				RaisePropertyChanged("UpdateCommand");
			}
		}

		private ICommand _addQuantityCommand;
		public ICommand AddQuantityCommand
		{
			get
			{
				return _addQuantityCommand;
			}
			set
			{
				if (Equals(_addQuantityCommand, value))
				{
					return;
				}

				_addQuantityCommand = value;
				RaisePropertyChanged("AddQuantityCommand");
			}
		}

		private ICommand _deductQuantityCommand;
		public ICommand DeductQuantityCommand
		{
			get
			{
				return _deductQuantityCommand;
			}
			set
			{
				if (Equals(_deductQuantityCommand, value))
				{
					return;
				}

				_deductQuantityCommand = value;
				RaisePropertyChanged("DeductQuantityCommand");
			}
		}

		private ICommand _tapWebsiteCommand;
		public ICommand TapWebsiteCommand
		{
			get
			{
				return _tapWebsiteCommand;
			}
			set
			{
				if (Equals(_tapWebsiteCommand, value))
				{
					return;
				}

				_tapWebsiteCommand = value;
				RaisePropertyChanged("TapWebsiteCommand");
			}
		}

		private ICommand _tapPhoneCommand;
		public ICommand TapPhoneCommand
		{
			get
			{
				return _tapPhoneCommand;
			}
			set
			{
				if (Equals(_tapPhoneCommand, value))
				{
					return;
				}

				_tapPhoneCommand = value;
				RaisePropertyChanged("TapPhoneCommand");
			}
		}

		private ICommand _tapEmailCommand;
		public ICommand TapEmailCommand
		{
			get
			{
				return _tapEmailCommand;
			}
			set
			{
				if (Equals(_tapEmailCommand, value))
				{
					return;
				}

				_tapEmailCommand = value;
				RaisePropertyChanged("TapEmailCommand");
			}
		}

		private ICommand _openExternalAppCommand;
		public ICommand OpenExternalAppCommand
		{
			get
			{
				return _openExternalAppCommand;
			}
			set
			{
				if (Equals(_openExternalAppCommand, value))
				{
					return;
				}

				_openExternalAppCommand = value;
				RaisePropertyChanged("OpenExternalAppCommand");
			}
		}

		private ICommand _navigationCommand;
		public ICommand NavigationCommand
		{
			get
			{
				return _navigationCommand;
			}
			set
			{
				if (Equals(_navigationCommand, value))
				{
					return;
				}

				_navigationCommand = value;
				RaisePropertyChanged("NavigationCommand");
			}
		}

		private string _actionButtonText;
		public string ActionButtonText
		{
			get
			{
				return _actionButtonText;
			}
			set
			{
				// Ordinal comparison, so a change in letter case alone still counts as a change
				// and raises the event.
				if (string.Equals(_actionButtonText, value, StringComparison.Ordinal))
				{
					return;
				}

				_actionButtonText = value;
				RaisePropertyChanged("ActionButtonText");
			}
		}

		private bool _isReserveProduct;
		public bool IsReserveProduct
		{
			get
			{
				return _isReserveProduct;
			}
			set
			{
				if (_isReserveProduct == value)
				{
					return;
				}

				_isReserveProduct = value;
				RaisePropertyChanged("IsReserveProduct");
			}
		}

		private int _appointmentId;
		/// <summary>
		/// Set from the init data and sent with the product id on update; it stays 0 if Init got
		/// another kind of data.
		/// </summary>
		public int AppointmentId
		{
			get
			{
				return _appointmentId;
			}
			set
			{
				if (_appointmentId == value)
				{
					return;
				}

				_appointmentId = value;
				RaisePropertyChanged("AppointmentId");
			}
		}

		public EditProductPageModel(IBookingService bookingService)
		{
			_bookingService = bookingService;
			// The parameter commands call ToString on their argument, so each tap gesture must
			// supply a non-null CommandParameter. NavigationCommand is the only one that passes
			// null through with the null-conditional operator.
			UpdateCommand = new Command(async () => await UpdateAsync());
			AddQuantityCommand = new Command(() => AddQuantity());
			TapWebsiteCommand = new Command(async (uri) => await TapWebsiteAsync(uri.ToString()));
			TapPhoneCommand = new Command(async (hp) => await TapPhoneAsync(hp.ToString()));
			TapEmailCommand = new Command(async (email) => await TapEmailAsync(email.ToString()));
			OpenExternalAppCommand = new Command(async (uri) => await OpenExternalApp(uri.ToString()));
			NavigationCommand = new Command(async (latlng) => await NavigationAsync(latlng?.ToString()));
			DeductQuantityCommand = new Command(() => DeductQuantity());
		}

		/// <summary>
		/// Only AppointmentProductViewModel data is handled; any other data leaves every property
		/// at its default and builds no contacts.
		/// </summary>
		public override async void Init(object initData)
		{
			base.Init(initData);

			if (initData is AppointmentProductViewModel)
			{
				var model = initData as AppointmentProductViewModel;
				AppointmentId = model.AppointmentId;
				Product = model.ProductViewModel;
				Quantity = Product.SelectedQuantity;
				ActionButtonText = "Update";

				// Hides the price and rating area before the contacts are built; both helpers
				// reach into the current EditProductPage.
				IsPriceRatingHide();
				if (Product.Contacts.Count > 0)
				{
					BuildContactLayout(Product.Contacts);
				}

				// Falls back to the short description so the full-description binding is not left
				// empty.
				if (string.IsNullOrEmpty(Product.FullDescription))
				{
					Product.FullDescription = Product.ShortDescription;
				}
			}
		}

		/// <summary>
		/// PressEnabled is cleared before any await, so a second tap during the request returns at
		/// once.
		/// </summary>
		private async Task UpdateAsync()
		{
			if (!PressEnabled)
			{
				return;
			}

			PressEnabled = false;
			// Writing SelectedQuantity before the call means the product object holds the new
			// quantity even if the service reports failure.
			Product.SelectedQuantity = Quantity;
			using (UserDialogs.Instance.Loading(VisitorUserApp.Resources.Language.AppResources.Loading))
			{
				// The page is popped with the product only when the service returns true; on false
				// the user stays here with no message.
				if (await _bookingService.UpdateAppointmentProduct(Product.Id, AppointmentId, Quantity))
				{
					ToastConfig Alert = new ToastConfig("Updated")
					{
						Position = ToastPosition.Top,
					};

					UserDialogs.Instance.Toast(Alert);
					await CoreMethods.PopPageModel(Product, false, true);
				}

				UserDialogs.Instance.HideLoading();
			}

			PressEnabled = true;
		}

		/// <summary>
		/// For normal products this restores the button text to "Update" and the app colour,
		/// undoing the red "Remove" style that DeductQuantity sets at zero. For example, quantity 0
		/// becomes 1 and the button reads "Update" again.
		/// </summary>
		private void AddQuantity()
		{
			Quantity += 1;
			if (this.Product.ProductType == ProductType.NormalProduct)
			{
				var page = base.CurrentPage as EditProductPage;
				page._btnAction.Text = "Update";
				page._btnAction.BackgroundColor = Utils.GetMyButtonColor();
			}
		}

		private void DeductQuantity()
		{
			// Quantity never goes below zero.
			if (Quantity == 0)
			{
				return;
			}

			Quantity -= 1;
			// Only the step that reaches zero restyles the button. For example, going from 1 to 0
			// on a normal product shows a red "Remove" button, while the update command still
			// sends Quantity, now 0.
			if (Quantity == 0 && this.Product.ProductType == ProductType.NormalProduct)
			{
				var page = base.CurrentPage as EditProductPage;
				page._btnAction.Text = "Remove";
				page._btnAction.BackgroundColor = Color.Red;
			}
		}

		/// <summary>
		/// Expects "lat,lng". For example, "1.35, 103.82" loses its spaces, splits into "1.35" and
		/// "103.82", and both parse with invariant culture, so a dot is the decimal mark. Text with
		/// no comma, more or fewer than two parts, or an empty part does nothing. Parse errors and
		/// null input are swallowed by the catch.
		/// </summary>
		private async Task NavigationAsync(string latlng)
		{
			try
			{
				latlng = latlng.Replace(" ", "");
				if (latlng.Contains(","))
				{
					string[] array = latlng.Split(',');
					if (array.Length == 2)
					{
						string lat_temp = array[0];
						string lng_temp = array[1];
						if (!string.IsNullOrEmpty(lat_temp) && !string.IsNullOrEmpty(lng_temp))
						{
							var lat = double.Parse(lat_temp, CultureInfo.InvariantCulture);
							var lng = double.Parse(lng_temp, CultureInfo.InvariantCulture);
							var location = new Xamarin.Essentials.Location(lat, lng);
							var options = new MapLaunchOptions { NavigationMode = NavigationMode.Default, Name = "" };
							await Map.OpenAsync(location, options);
						}
					}
				}
			}
			catch (Exception ex)
			{
			}
		}

		/// <summary>
		/// Used for the social and messaging contacts; an invalid URI makes the Uri constructor
		/// throw, which is caught and ignored.
		/// </summary>
		private async Task OpenExternalApp(string uri)
		{
			try
			{
				await Browser.OpenAsync(new Uri(uri), BrowserLaunchMode.SystemPreferred);
			}
			catch (Exception ex)
			{
			}
		}

		/// <summary>
		/// Prefixes "mailto:" so the platform's mail handler opens with the address filled in.
		/// </summary>
		private async Task TapEmailAsync(string email)
		{
			try
			{
				await Launcher.OpenAsync(new Uri("mailto:" + email));
			}
			catch (Exception ex)
			{
			}
		}

		/// <summary>
		/// Opens the address in the system-preferred browser; bad URIs or launch failures are
		/// ignored.
		/// </summary>
		private async Task TapWebsiteAsync(string uri)
		{
			try
			{
				await Browser.OpenAsync(new Uri(uri), BrowserLaunchMode.SystemPreferred);
			}
			catch (Exception ex)
			{
			}
		}

		/// <summary>
		/// Uses the string overload with a "tel:" prefix, so the number is not checked here before
		/// launching.
		/// </summary>
		private async Task TapPhoneAsync(string hp)
		{
			try
			{
				await Launcher.OpenAsync("tel:" + hp);
			}
			catch (Exception ex)
			{
			}
		}

		/// <summary>
		/// Only Reservation products lose the price and rating layout; other product types leave it
		/// visible.
		/// </summary>
		private void IsPriceRatingHide()
		{
			if (Product != null)
			{
				if (this.Product.ProductType == ProductType.Reservation)
				{
					(base.CurrentPage as EditProductPage)._priceRatingLayout.IsVisible = false;
				}
			}
		}

		/// <summary>
		/// Appends one view per contact in list order and returns quietly if the current page is
		/// not an EditProductPage.
		/// </summary>
		private void BuildContactLayout(List<ContactViewModel> contacts)
		{
			var page = base.CurrentPage as EditProductPage;
			if(page == null)
			{
				return;
			}

			foreach (ContactViewModel vm in contacts)
			{
				page._contactLayout.Children.Add(BuildSingleContactLayout(vm));
			}
		}

		/// <summary>
		/// Builds a padded 35 by 35 icon and picks a tap command by contact type. WhatsApp, WeChat,
		/// Instagram, Twitter, YouTube and Facebook share OpenExternalAppCommand, and Map uses
		/// NavigationCommand, whose Url must hold "lat,lng". Other types get an icon that does
		/// nothing on tap.
		/// </summary>
		private ContentView BuildSingleContactLayout(ContactViewModel contact)
		{
			ContentView contentView = new ContentView();
			contentView.Padding = new Thickness(15, 10, 15, 10);

			Image icon = new Image();
			icon.WidthRequest = 35;
			icon.HeightRequest = 35;
			icon.Source = Utils.GetContactIconUrl(contact.ContactType);

			if (contact.ContactType == ContactType.Phone)
			{
				contentView.GestureRecognizers.Add(new TapGestureRecognizer()
				{
					Command = this.TapPhoneCommand,
					CommandParameter = contact.Url
				});
			}
			else if (contact.ContactType == ContactType.Website)
			{
				contentView.GestureRecognizers.Add(new TapGestureRecognizer()
				{
					Command = this.TapWebsiteCommand,
					CommandParameter = contact.Url
				});
			}
			else if (contact.ContactType == ContactType.WhatsApp)
			{
				contentView.GestureRecognizers.Add(new TapGestureRecognizer()
				{
					Command = this.OpenExternalAppCommand,
					CommandParameter = contact.Url
				});
			}
			else if (contact.ContactType == ContactType.Wechat)
			{
				contentView.GestureRecognizers.Add(new TapGestureRecognizer()
				{
					Command = this.OpenExternalAppCommand,
					CommandParameter = contact.Url
				});
			}
			else if (contact.ContactType == ContactType.Email)
			{
				contentView.GestureRecognizers.Add(new TapGestureRecognizer()
				{
					Command = this.TapEmailCommand,
					CommandParameter = contact.Url
				});
			}
			else if (contact.ContactType == ContactType.Instagram)
			{
				contentView.GestureRecognizers.Add(new TapGestureRecognizer()
				{
					Command = this.OpenExternalAppCommand,
					CommandParameter = contact.Url
				});
			}
			else if (contact.ContactType == ContactType.Twitter)
			{
				contentView.GestureRecognizers.Add(new TapGestureRecognizer()
				{
					Command = this.OpenExternalAppCommand,
					CommandParameter = contact.Url
				});
			}
			else if (contact.ContactType == ContactType.YouTube)
			{
				contentView.GestureRecognizers.Add(new TapGestureRecognizer()
				{
					Command = this.OpenExternalAppCommand,
					CommandParameter = contact.Url
				});
			}
			else if (contact.ContactType == ContactType.Facebook)
			{
				contentView.GestureRecognizers.Add(new TapGestureRecognizer()
				{
					Command = this.OpenExternalAppCommand,
					CommandParameter = contact.Url
				});
			}
			else if (contact.ContactType == ContactType.Map)
			{
				contentView.GestureRecognizers.Add(new TapGestureRecognizer()
				{
					Command = this.NavigationCommand,
					CommandParameter = contact.Url
				});
			}

			// The gesture sits on the ContentView, not the image, so the padding around the icon
			// also responds to taps.
			contentView.Content = icon;
			return contentView;
		}
	}
}
