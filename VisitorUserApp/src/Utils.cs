using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using FreshMvvm;
using VisitorUserApp.Abstractions.Core;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.PageModel.Auth;
using VisitorUserApp.Resources.Language;
using VisitorUserApp.ViewModel.Booking;
using VisitorUserApp.ViewModel.Shared;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Application = Xamarin.Forms.Application;

namespace VisitorUserApp
{
    /// <summary>
    /// Shared helpers: theme values of the merged theme dictionary (company id, currency, feature
    /// switches, colours), common prompts, session exit, text and link helpers, location and
    /// permission checks.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// Reads a value of the theme that App.xaml merges into the application resources.
        /// </summary>
        private static T GetThemeValue<T>(string key)
        {
            Application.Current.Resources.TryGetValue(key, out var value);
            return (T)value;
        }

        /// <summary>
        /// Company id of this build, from the theme. Constants.CompanyId is initialised from here,
        /// so this must not read Constants.
        /// </summary>
        public static int GetCompanyId()
        {
            return int.Parse(GetThemeValue<string>("CompanyId"), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Prefix for relative image paths: "a.jpg" becomes GetPhotoDomain() + "a.jpg".
        /// </summary>
        public static string GetPhotoDomain()
        {
            return FreshIOC.Container.Resolve<IAppConfig>().StorageAccUrl;
        }

        public static string GetCurrencyCode()
        {
            return GetThemeValue<string>("Currency");
        }

        /// <summary>
        /// The amount of a price text without currency or grouping, with two decimals
        /// ("RM 1,200.5" gives "1200.50"); an empty price gives "0.00".
        /// </summary>
        public static string GetMoneyValueOnly(string price)
        {
            var number = Regex.Replace(price ?? string.Empty, @"[^0-9.\-]", string.Empty);
            decimal value;
            decimal.TryParse(number, NumberStyles.Number, CultureInfo.InvariantCulture, out value);
            return value.ToString("0.00", CultureInfo.InvariantCulture);
        }

        public static bool GetSSTOption()
        {
            return GetThemeValue<bool>("SST");
        }

        /// <summary>
        /// Sales and service tax rate as a fraction (6%).
        /// </summary>
        public static decimal GetSSTPercentage()
        {
            return 0.06m;
        }

        /// <summary>
        /// True when orders and bookings pick a date and time slot.
        /// </summary>
        public static bool GetAppointmentSlotOption()
        {
            return GetThemeValue<bool>("AppointmentTimeSlot");
        }

        /// <summary>
        /// True when crew selection offers a "no preference" entry.
        /// </summary>
        public static bool GetSupriseMeOption()
        {
            return GetThemeValue<bool>("SupriseMeOption");
        }

        public static string GetMenuFirstTab()
        {
            return GetThemeValue<string>("MenuFirstTab");
        }

        public static string GetLocalizeDateFormat()
        {
            return "dd MMM yyyy";
        }

        public static Color GetMyButtonColor()
        {
            return GetThemeValue<Color>("MyButtonColor");
        }

        public static Color GetMyButtonTextColor()
        {
            return GetThemeValue<Color>("MyButtonTextColor");
        }

        public static Color GetMyTextColor()
        {
            return GetThemeValue<Color>("MyTextColor");
        }

        public static Color GetMyBackgroundColor()
        {
            return GetThemeValue<Color>("MyBackgroundColor");
        }

        public static Color GetMyGridColor()
        {
            return GetThemeValue<Color>("MyGridColor");
        }

        public static Color GetMyLineColor()
        {
            return GetThemeValue<Color>("MyLineColor");
        }

        public static Color GetBtmNavBarBackgroundColor()
        {
            return GetThemeValue<Color>("MyNavBarColor");
        }

        public static Color GetBtmNavBarSelectedColor()
        {
            return GetThemeValue<Color>("MyNavBarSelectedColor");
        }

        public static Color GetBtmNavBarUnselectColor()
        {
            return GetThemeValue<Color>("MyNavBarTextColor");
        }

        /// <summary>
        /// Colour of an appointment status, keyed by the raw AppointmentStatus name.
        /// </summary>
        public static Color GetAppointmentStatusColor(string status)
        {
            switch (status)
            {
                case "Pending":
                    return Color.FromHex("#FFA500");
                case "Approved":
                    return Color.FromHex("#00B16A");
                case "Rejected":
                    return Color.FromHex("#FE0000");
                case "Cancelled":
                    return Color.FromHex("#9F9F9F");
                case "Freebie":
                    return GetMyButtonColor();
                default:
                    return GetMyTextColor();
            }
        }

        /// <summary>
        /// Background of a time slot (or service row): locked slots are greyed.
        /// </summary>
        public static Color GetRetailAppointmentTimeslotColor(bool isLocked)
        {
            return isLocked ? GetMyLineColor() : GetMyGridColor();
        }

        /// <summary>
        /// Gives the navigation bar of the current navigation page the theme colours.
        /// </summary>
        public static void SetNavBarThemeColor()
        {
            if (Application.Current.MainPage is NavigationPage navigationPage)
            {
                navigationPage.BarBackgroundColor = GetThemeValue<Color>("MyNavBarColor");
                navigationPage.BarTextColor = GetThemeValue<Color>("MyNavBarTextColor");
            }
        }

        /// <summary>
        /// Icon image of a contact type.
        /// </summary>
        public static string GetContactIconUrl(ContactType contactType)
        {
            switch (contactType)
            {
                case ContactType.WhatsApp:
                    return "ic_whatsapp.png";
                case ContactType.Wechat:
                    return "ic_wechat.png";
                case ContactType.Phone:
                    return "ic_phone.png";
                case ContactType.Website:
                    return "ic_website.png";
                case ContactType.Email:
                    return "ic_email.png";
                case ContactType.YouTube:
                    return "ic_youtube.png";
                case ContactType.Instagram:
                    return "ic_instagram.png";
                case ContactType.Twitter:
                    return "ic_twitter.png";
                case ContactType.Facebook:
                    return "ic_facebook.png";
                default:
                    return "ic_location.png";
            }
        }

        /// <summary>
        /// Plain text of an HTML message: tags removed and entities decoded.
        /// </summary>
        public static string StripHTML(string html)
        {
            if (string.IsNullOrEmpty(html))
                return string.Empty;
            var text = Regex.Replace(html, @"<br\s*/?>|</p>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<.*?>", string.Empty);
            return System.Net.WebUtility.HtmlDecode(text).Trim();
        }

        /// <summary>
        /// The link as shared. No link-shortening service is configured, so the full address is kept.
        /// </summary>
        public static string ShrinkURL(string url)
        {
            return url ?? string.Empty;
        }

        public static bool IsValidEmail(string email)
        {
            if (string.IsNullOrWhiteSpace(email))
                return false;
            return Regex.IsMatch(email.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        /// <summary>
        /// App link of a notice; App.OnAppLinkRequestReceived reads its "id".
        /// </summary>
        public static string GetNoticeAppLink(string noticeId)
        {
            return "\n" + "https://" + App.AppLinkDomain + App.AppLinkAppName + App.AnnouncementAppLinkpath + "?id=" + noticeId;
        }

        /// <summary>
        /// App link of a nearby promotion, by the company profile that posted it.
        /// </summary>
        public static string GetNearbyNoticeAppLink(string companyProfileId)
        {
            return "\n" + "https://" + App.AppLinkDomain + App.AppLinkAppName + "/nearby/details?id=" + companyProfileId;
        }

        /// <summary>
        /// How long ago a notification came: "Just now", "5 mins ago", "3 hours ago", "2 days ago",
        /// or the date when older than a week.
        /// </summary>
        public static string SetNotificationDurationText(DateTime dateTime)
        {
            var span = DateTime.Now - dateTime;
            if (span.TotalMinutes < 1)
                return "Just now";
            if (span.TotalHours < 1)
                return $"{(int)span.TotalMinutes} {AppResources.mins} ago";
            if (span.TotalDays < 1)
                return $"{(int)span.TotalHours} hours ago";
            if (span.TotalDays < 7)
                return $"{(int)span.TotalDays} days ago";
            return dateTime.ToString(GetLocalizeDateFormat());
        }

        /// <summary>
        /// Staff entry with an empty Id, standing for "no preference" in carts and crew selection.
        /// </summary>
        public static RetailStaffViewModel GetEmptyStaff()
        {
            return new RetailStaffViewModel
            {
                Id = string.Empty,
                Name = "Suprise Me",
                JobTitle = string.Empty,
                PhotoUrl = "ic_supriseme"
            };
        }

        public static async Task<Location> GetCurrentLocation(CancellationTokenSource cancellationTokenSource)
        {
            var request = new GeolocationRequest(GeolocationAccuracy.Medium, TimeSpan.FromSeconds(10));
            try { return await Geolocation.GetLocationAsync(request, cancellationTokenSource.Token); }
            catch (OperationCanceledException) { return null; }
        }

        public static async Task<Location> GetLastKnownLocation()
        {
            return await Geolocation.GetLastKnownLocationAsync();
        }

        /// <summary>
        /// Area name of a position (sub-locality, else locality).
        /// </summary>
        public static async Task<string> GetCurrentAddressByPositon(Position position)
        {
            var placemarks = await Geocoding.GetPlacemarksAsync(position.Latitude, position.Longitude);
            var placemark = placemarks?.FirstOrDefault();
            if (placemark == null)
                return string.Empty;
            return !string.IsNullOrEmpty(placemark.SubLocality) ? placemark.SubLocality : placemark.Locality;
        }

        public static Task<bool> IsCameraPermissionGranted()
        {
            return IsPermissionGranted<Permissions.Camera>();
        }

        public static Task<bool> IsReadStoragePermissionGranted()
        {
            return IsPermissionGranted<Permissions.StorageRead>();
        }

        public static Task<bool> IsWriteStoragePermissionGranted()
        {
            return IsPermissionGranted<Permissions.StorageWrite>();
        }

        public static Task<bool> IsLocationWhenInUsePermissionGranted()
        {
            return IsPermissionGranted<Permissions.LocationWhenInUse>();
        }

        /// <summary>
        /// Checks a permission and asks for it when not yet granted.
        /// </summary>
        private static async Task<bool> IsPermissionGranted<TPermission>() where TPermission : Permissions.BasePermission, new()
        {
            var status = await Permissions.CheckStatusAsync<TPermission>();
            if (status != PermissionStatus.Granted)
            {
                status = await Permissions.RequestAsync<TPermission>();
            }
            return status == PermissionStatus.Granted;
        }

        /// <summary>
        /// Tells the user the server cannot be reached. Callers do not wait for it.
        /// </summary>
        public static void ShowNetworkError()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                var page = Application.Current.MainPage;
                if (page != null)
                {
                    await page.DisplayAlert(AppResources.Alert, "Unable to connect. Please check your internet connection and try again.", AppResources.OK);
                }
            });
        }

        /// <summary>
        /// Shows the login page as the root of the LOGIN_CONTAINER_NAME navigation, replacing the
        /// guest tabs.
        /// </summary>
        public static void GoLoginFromGuest()
        {
            var loginPage = FreshPageModelResolver.ResolvePageModel<LoginPageModel>();
            var loginContainer = new FreshNavigationContainer(loginPage, App.LOGIN_CONTAINER_NAME)
            {
                BarBackgroundColor = Color.FromHex("#EDF1F4"),
                BarTextColor = Color.Black
            };
            Application.Current.MainPage = loginContainer;
        }

        /// <summary>
        /// Clears the stored session and returns to onboarding. Callers unsubscribe push
        /// notifications themselves.
        /// </summary>
        public static void Logout()
        {
            var tokenStore = FreshIOC.Container.Resolve<ISecurityTokenDataStore>();
            Task.Run(async () =>
            {
                await tokenStore.DeleteSecurityTokenAsync();
                await tokenStore.SaveUserSubAsync(null);
                await tokenStore.SaveUserIdAsync(null);
                await tokenStore.SaveStaffIdAsync(null);
                await tokenStore.SaveStaffCompanyId(null);
                await tokenStore.ClearShoppingCartItems();
            }).Wait();
            AppSettings.Instance.IsLogin = false;
            AppSettings.Instance.ClearAll();
            App.Init();
        }
    }
}
