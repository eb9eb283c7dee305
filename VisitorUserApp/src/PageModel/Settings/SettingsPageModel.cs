/*
 * Backs the settings screen with bindable commands that open the profile, terms, FAQ, contact,
 * voucher, lucky-draw, freebie and benefit pages, and that share the app, log out or delete the
 * account. Each time the view appears it loads app settings and shows the lucky-draw entry if that
 * module is enabled. It then fetches the membership plan and the user's membership account and
 * rebuilds the member card on the page. Several actions first look up the stored user sub and send
 * guests toward login. Navigation actions share the inherited PressEnabled flag, so a second tap
 * while a page is being pushed is ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using VisitorUserApp.Abstractions.Application;
using VisitorUserApp.Abstractions;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.PageModel.Auth;
using Xamarin.Forms;
using Xamarin.Essentials;
using VisitorUserApp.Resources.Language;
using VisitorUserApp.DTO.Application;
using VisitorUserApp.ViewModel.Membership;
using FreshMvvm;
using VisitorUserApp.Abstractions.Company;
using System.ComponentModel;
using VisitorUserApp.PageModel.Membership;
using VisitorUserApp.PageModel.LuckyDraw;
using Acr.UserDialogs;
using Rg.Plugins.Popup.Services;
using VisitorUserApp.Abstractions.Auth;
using VisitorUserApp.DTO.Membership;
using VisitorUserApp.Page.PopUp;

namespace VisitorUserApp.PageModel.Settings
{
    /// <summary>
    /// Page model whose bindable state is filled by GetMemberDetails and whose commands are built
    /// once in the constructor; SetMemberCardDetails also writes directly into the view's member
    /// card container.
    /// </summary>
    public class SettingsPageModel : BasePageModel
    {
        /// <summary>
        /// Services injected through the constructor and kept for the page model's lifetime; the
        /// token store is queried before login-gated actions to tell guests from signed-in users.
        /// </summary>
        private readonly IUserService _userService;
        private readonly ISecurityTokenDataStore _securityTokenDataStore;
        private readonly IApplicationDataStore _applicationDataStore;
        private readonly IMembershipService _memebershipService;
        private readonly IPushNotificationService _pushNotificationService;
        private readonly ICompanyService _companyService;

        /// <summary>
        /// Backing fields for the commands; the constructor assigns all of them, and the setters
        /// below raise PropertyChanged only when a different instance is assigned.
        /// </summary>
        private ICommand _goProfilePageCommand;
        private ICommand _goTermAndServiceCommand;
        private ICommand _goFAQPageCommand;
        private ICommand _logOutCommand;
        private ICommand _shareFriendCommand;
        private ICommand _GoContactUsCommand;
        private ICommand _GoMyVoucherCommand;
        private ICommand _GoLuckyDrawCommand;
        private ICommand _ViewAllBenefitsCommand;
        private ICommand _GoFreebiesListPage;
        private ICommand _GetMemberDetailsCommand;
        private ICommand _deleteAccountCommand;

        #region Properties
        public ICommand GoProfilePageCommand
        {
            get
            {
                return _goProfilePageCommand;
            }

            set
            {
                if (object.Equals(this._goProfilePageCommand, value))
                    return;

                this._goProfilePageCommand = value;
                RaisePropertyChanged("GoProfilePageCommand");
            }
        }

        public ICommand GoTermAndServiceCommand
        {
            get
            {
                return _goTermAndServiceCommand;
            }

            set
            {
                if (object.Equals(this._goTermAndServiceCommand, value))
                    return;

                this._goTermAndServiceCommand = value;
                RaisePropertyChanged("GoTermAndServiceCommand");
            }
        }

        public ICommand GoFAQPageCommand
        {
            get
            {
                return _goFAQPageCommand;
            }

            set
            {
                if (object.Equals(this._goFAQPageCommand, value))
                    return;

                this._goFAQPageCommand = value;
                RaisePropertyChanged("GoFAQPageCommand");
            }
        }

        public ICommand LogOutCommand
        {
            get
            {
                return _logOutCommand;
            }

            set
            {
                if (object.Equals(this._logOutCommand, value))
                    return;

                this._logOutCommand = value;
                RaisePropertyChanged("LogOutCommand");
            }
        }

        public ICommand ShareFriendCommand
        {
            get
            {
                return _shareFriendCommand;
            }

            set
            {
                if (object.Equals(this._shareFriendCommand, value))
                    return;

                this._shareFriendCommand = value;
                RaisePropertyChanged("ShareFriendCommand");
            }
        }

        public ICommand GoContactUsCommand
        {
            get
            {
                return _GoContactUsCommand;
            }

            set
            {
                if (object.Equals(this._GoContactUsCommand, value))
                    return;

                this._GoContactUsCommand = value;
                RaisePropertyChanged("GoContactUsCommand");
            }
        }
        public ICommand GoMyVoucherCommand
        {
            get
            {
                return _GoMyVoucherCommand;
            }

            set
            {
                if (object.Equals(this._GoMyVoucherCommand, value))
                    return;

                this._GoMyVoucherCommand = value;
                RaisePropertyChanged("GoMyVoucherCommand");
            }
        }
        public ICommand GoLuckyDrawCommand
        {
            get
            {
                return _GoLuckyDrawCommand;
            }

            set
            {
                if (object.Equals(this._GoLuckyDrawCommand, value))
                    return;

                this._GoLuckyDrawCommand = value;
                RaisePropertyChanged("GoLuckyDrawCommand");
            }
        }

        public ICommand ViewAllBenefitsCommand
        {
            get
            {
                return _ViewAllBenefitsCommand;
            }

            set
            {
                if (object.Equals(this._ViewAllBenefitsCommand, value))
                    return;

                this._ViewAllBenefitsCommand = value;
                RaisePropertyChanged("ViewAllBenefitsCommand");
            }
        }

        public ICommand GoFreebiesListPage
        {
            get
            {
                return _GoFreebiesListPage;
            }

            set
            {
                if (object.Equals(this._GoFreebiesListPage, value))
                    return;

                this._GoFreebiesListPage = value;
                RaisePropertyChanged("GoFreebiesListPage");
            }
        }
        public ICommand GetMemberDetailsCommand
        {
            get
            {
                return _GetMemberDetailsCommand;
            }

            set
            {
                if (object.Equals(this._GetMemberDetailsCommand, value))
                    return;

                this._GetMemberDetailsCommand = value;
                RaisePropertyChanged("GetMemberDetailsCommand");
            }
        }
        public ICommand DeleteAccountCommand
        {
            get
            {
                return _deleteAccountCommand;
            }

            set
            {
                if (object.Equals(this._deleteAccountCommand, value))
                    return;

                this._deleteAccountCommand = value;
                RaisePropertyChanged("DeleteAccountCommand");
            }
        }

        /// <summary>
        /// True once ControlModule finds the lucky-draw module in the settings; nothing in this
        /// class sets it back to false.
        /// </summary>
        private bool _luckyDrawVisibility;
        public bool LuckyDrawVisibility
        {
            get
            {
                return _luckyDrawVisibility;
            }
            set
            {
                if (_luckyDrawVisibility != value)
                {
                    _luckyDrawVisibility = value;
                    RaisePropertyChanged(nameof(LuckyDrawVisibility));
                }
            }
        }

        /// <summary>
        /// Text such as "V 2.1", built once in the constructor from the installed app version.
        /// </summary>
        string _versionNumber;
        public string VersionNumber
        {
            get { return _versionNumber; }
            set
            {
                // Ordinal comparison means only a value differing in exact characters triggers a
                // change notification.
                if (string.Equals(_versionNumber, value, StringComparison.Ordinal))
                    return;

                _versionNumber = value;
                RaisePropertyChanged("VersionNumber");
            }
        }
        /// <summary>
        /// Card title chosen by SetMemberCardDetails: "Join &lt;plan&gt;" for non-members,
        /// "&lt;plan&gt; Member" for members.
        /// </summary>
        string _headerText;
        public string HeaderText
        {
            get { return _headerText; }
            set
            {
                if (string.Equals(_headerText, value, StringComparison.Ordinal))
                    return;

                _headerText = value;
                RaisePropertyChanged("HeaderText");
            }
        }
        /// <summary>
        /// Card footer chosen by SetMemberCardDetails to match HeaderText's member or non-member
        /// branch.
        /// </summary>
        string _bottomText;
        public string BottomText
        {
            get { return _bottomText; }
            set
            {
                if (string.Equals(_bottomText, value, StringComparison.Ordinal))
                    return;

                _bottomText = value;
                RaisePropertyChanged("BottomText");
            }
        }

        /// <summary>
        /// Created up front and never replaced by this class, so GetMemberDetails can overwrite its
        /// fields and benefit list in place without a null check.
        /// </summary>
        private MembershipViewModel _membership = new MembershipViewModel();
        public MembershipViewModel Membership
        {
            get
            {
                return _membership;
            }

            set
            {
                if (object.Equals(this._membership, value))
                    return;

                this._membership = value;
                RaisePropertyChanged("Membership");
            }
        }

        /// <summary>
        /// Backing field for HasMembershipModule; it is true only when the service returned a
        /// membership plan on the last load.
        /// </summary>
        private bool _membershipStatus;
        public bool HasMembershipModule
        {
            get
            {
                return _membershipStatus;
            }

            set
            {
                if (_membershipStatus != value)
                {
                    _membershipStatus = value;
                    RaisePropertyChanged(nameof(HasMembershipModule));
                }
            }
        }
        /// <summary>
        /// Null when the user has no membership account; ViewAllBenefitsAsync and
        /// SetMemberCardDetails branch on it through this property or IsUserAMember.
        /// </summary>
        private MembershipAccountViewModel _membershipAccount;
        public MembershipAccountViewModel MembershipAccount
        {
            get
            {
                return _membershipAccount;
            }

            set
            {
                if (object.Equals(this._membershipAccount, value))
                    return;

                this._membershipAccount = value;
                RaisePropertyChanged("MembershipAccount");
            }
        }
        private List<BenefitsViewModel> memberBenefits = new List<BenefitsViewModel>();
        public List<BenefitsViewModel> MemberBenefits
        {
            get
            {
                return memberBenefits;
            }

            set
            {
                // Compares against the property getter, which returns the same field, so assigning
                // the list that is already held raises no notification.
                if (object.Equals(this.MemberBenefits, value))
                    return;

                this.memberBenefits = value;
                RaisePropertyChanged("MemberBenefits");
            }
        }
        /// <summary>
        /// Set from the account's FreebieClaimed flag, inverted; SetMemberCardDetails forces it to
        /// false for non-members.
        /// </summary>
        private bool _isFreebiesValidToClaim;
        public bool IsFreebiesValidToClaim
        {
            get
            {
                return _isFreebiesValidToClaim;
            }

            set
            {
                if (_isFreebiesValidToClaim != value)
                {
                    _isFreebiesValidToClaim = value;
                    RaisePropertyChanged(nameof(IsFreebiesValidToClaim));
                }
            }
        }

        /// <summary>
        /// Set by GetMemberAccountDetailsAsync to whether a membership account came back;
        /// SetMemberCardDetails picks the card layout from it.
        /// </summary>
        private bool _isUserAMember;
        public bool IsUserAMember
        {
            get
            {
                return _isUserAMember;
            }

            set
            {
                if (_isUserAMember != value)
                {
                    _isUserAMember = value;
                    RaisePropertyChanged(nameof(IsUserAMember));
                }
            }
        }
        #endregion


        /// <summary>
        /// Stores the services, wraps each async handler in a Command and fixes the version label;
        /// no data is loaded here, since that happens in ViewIsAppearing.
        /// </summary>
        public SettingsPageModel(IPushNotificationService pushNotificationService,
                                IApplicationDataStore applicationDataStore,
                                ICompanyService companyService,
                                ISecurityTokenDataStore securityTokenDataStore,
                                IMembershipService memebershipService,
                                IUserService userService
                                )
        {
            _userService = userService;
            _applicationDataStore = applicationDataStore;
            _securityTokenDataStore = securityTokenDataStore;
            _pushNotificationService = pushNotificationService;
            _memebershipService = memebershipService;
            _companyService = companyService;
            // Each Command runs its async lambda without the caller awaiting it, so overlapping
            // taps are held back only by the PressEnabled checks inside the handlers.
            GoProfilePageCommand = new Command(async () => await GoProfilePageAsync());
            GoTermAndServiceCommand = new Command(async () => await GoTermAndServiceAsync());
            GoFAQPageCommand = new Command(async () => await GoFAQPageAsync());
            LogOutCommand = new Command(async () => await LogOutAsync());
            ShareFriendCommand = new Command(async () => await ShareFriendAsync());
            GoContactUsCommand = new Command(async () => await GoContactUsAsync());
            GoMyVoucherCommand = new Command(async () => await GoMyVoucherAsync());
            GoLuckyDrawCommand = new Command(async () => await GoLuckyDrawAsync());
            ViewAllBenefitsCommand = new Command(async () => await ViewAllBenefitsAsync());
            GoFreebiesListPage = new Command(async () => await GoFreebiesListAsync());
            GetMemberDetailsCommand = new Command(async () => await GetMemberDetails());
            DeleteAccountCommand = new Command(async () => await DeleteAccountAsync());

            // The suffix is "(test)" only when the address literal contains "staging"; for version
            // "2.1" that yields "V 2.1(test)" with no space, and otherwise "V 2.1".
            var IsProduction = ("https://backend.example/".Contains("staging")) ? "(test)" : "";
            VersionNumber = "V "+VersionTracking.CurrentVersion + IsProduction;
        }

        /// <summary>
        /// Shows a confirmation popup and waits for its PopupClosedTask to deliver the text the
        /// popup returns; only a match with "delete" leads to the account-deletion call.
        /// </summary>
        private async Task DeleteAccountAsync()
        {
            DeleteAccountPopupPage popup = new DeleteAccountPopupPage();

            await PopupNavigation.Instance.PushAsync(popup);

            var result = await popup.PopupClosedTask;
            // A null or empty result ends the method silently, with no alert shown.
            if (string.IsNullOrEmpty(result))
                return;
            // Lower-casing first lets "Delete" or "DELETE" count as confirmation; any other
            // non-empty text falls to the "not deleted" alert.
            if(result.ToLower() == "delete")
            {
                // The loading overlay stays up across the deletion request and the result alert,
                // and it is closed here and again when the using block disposes it.
                using (UserDialogs.Instance.Loading())
                {
                    var isDeleted = await _userService.DeleteAccount();
                    if(isDeleted)
                    {
                        // The success alert is awaited before Utils.Logout runs, so the user sees
                        // the message before logout begins.
                        await CurrentPage.DisplayAlert(AppResources.Success, AppResources.DeleteSuccessfullyMessage, "Ok");
                        Utils.Logout();
                    }
                    else
                    {
                        await CurrentPage.DisplayAlert(AppResources.Alert, AppResources.SomethingWrong, "Ok");
                    }
                    UserDialogs.Instance.HideLoading();
                }
            }
            else
            {
                await CurrentPage.DisplayAlert(AppResources.Alert, AppResources.AccountNotDeleted, "Ok");
            }                     
        }

        /// <summary>
        /// Opens the freebies list modally, passing the shared Membership object; PressEnabled
        /// blocks re-entry until the push completes.
        /// </summary>
        async Task GoFreebiesListAsync()
        {
            if (!PressEnabled)
                return;
            PressEnabled = false;
            await CoreMethods.PushPageModelWithNewNavigation<FreebiesListPageModel>(Membership, true);
            PressEnabled = true;
        }

        /// <summary>
        /// Chooses the destination from MembershipAccount: with no account the VIP benefits page
        /// gets the plan, and with an account the details page gets the account with the plan
        /// attached.
        /// </summary>
        async Task ViewAllBenefitsAsync()
        {
            if (!PressEnabled)
                return;
            PressEnabled = false;

            if (MembershipAccount == null)
            {
                await CoreMethods.PushPageModelWithNewNavigation<VIPBenefitsPageModel>(Membership, true);
            }
            else
            {
                // Attaches the current plan to the account object before passing it, so the
                // details page receives both through one parameter.
                MembershipAccount.Membership = Membership;
                await CoreMethods.PushPageModelWithNewNavigation<MembershipDetailsPageModel>(MembershipAccount, true);
            }
            PressEnabled = true;
        }

        /// <summary>
        /// Reads the enabled module names from the application data store; a list containing
        /// "LUCKY_DRAW" turns the lucky-draw entry on, and a missing entry leaves the flag as it
        /// was.
        /// </summary>
        async Task ControlModule()
        {
            var modules = await _applicationDataStore.GetSettings();
            if (modules.Contains("LUCKY_DRAW"))
            {
                LuckyDrawVisibility = true;
            }
        }
        /// <summary>
        /// Login-gated navigation: the user-sub check comes before the PressEnabled check, so a
        /// guest gets the login prompt even while another navigation holds the flag.
        /// </summary>
        async Task GoLuckyDrawAsync()
        {
            var userId = await _securityTokenDataStore.GetUserSubAsync();
            if (string.IsNullOrEmpty(userId))
            {
                // Choosing OK sends the guest to login, while choosing Not Now only dismisses the
                // alert; the method returns either way.
                if (await App.Current.MainPage.DisplayAlert(AppResources.LoginRequired, AppResources.LoginToCont, AppResources.OK, AppResources.NotNow))
                {
                    Utils.GoLoginFromGuest();
                }
                return;
            }
            if (!PressEnabled)
                return;
            PressEnabled = false;
            await CoreMethods.PushPageModelWithNewNavigation<LuckyDrawMainPageModel>(null, true);
            PressEnabled = true;
        }
        /// <summary>
        /// Same guest check and PressEnabled guard as GoLuckyDrawAsync, opening the voucher list
        /// with no parameter.
        /// </summary>
        async Task GoMyVoucherAsync()
        {
            var userId = await _securityTokenDataStore.GetUserSubAsync();
            if (string.IsNullOrEmpty(userId))
            {
                if (await App.Current.MainPage.DisplayAlert(AppResources.LoginRequired, AppResources.LoginToCont, AppResources.OK, AppResources.NotNow))
                {
                    Utils.GoLoginFromGuest();
                }
                return;
            }
            if (!PressEnabled)
                return;
            PressEnabled = false;
            await CoreMethods.PushPageModelWithNewNavigation<MyVoucherListPageModel>(null, true);
            PressEnabled = true;
        }

        /// <summary>
        /// Opens the contact page modally; no login is needed, so only the PressEnabled guard
        /// applies.
        /// </summary>
        async Task GoContactUsAsync()
        {
            if (!PressEnabled)
                return;
            PressEnabled = false;
            await CoreMethods.PushPageModelWithNewNavigation<ContactUsPageModel>(null, true);
            PressEnabled = true;
        }

        /// <summary>
        /// Opens the terms and policy page modally, guarded only by PressEnabled.
        /// </summary>
        async Task GoTermAndServiceAsync()
        {
            if (!PressEnabled)
                return;
            PressEnabled = false;
            await CoreMethods.PushPageModelWithNewNavigation<TermAndPolicyPageModel>(null, true);
            PressEnabled = true;
        }

        /// <summary>
        /// Builds a referral share message for signed-in users from the stored referral code and
        /// the company's download links, then opens the platform share sheet.
        /// </summary>
        async Task ShareFriendAsync()
        {
            var userId = await _securityTokenDataStore.GetUserSubAsync();
            if (string.IsNullOrEmpty(userId))
            {
                if (await App.Current.MainPage.DisplayAlert(AppResources.LoginRequired, AppResources.LoginToCont, AppResources.OK, AppResources.NotNow))
                {
                    Utils.GoLoginFromGuest();
                }
                return;
            }
            if (!PressEnabled)
                return;
            PressEnabled = false;

            // The overlay covers only the two lookups; HideLoading is called before the share
            // sheet so the sheet is not hidden behind the spinner.
            using (UserDialogs.Instance.Loading(AppResources.Loading, null, null, true))
            {
                var refCode = await _securityTokenDataStore.GetRefCode();
                // The company id comes from Utils and is passed as a string; a null result skips
                // sharing and shows nothing to the user.
                var companyApp = await _companyService.GetAppDownloadLink(Utils.GetCompanyId().ToString());
                UserDialogs.Instance.HideLoading();
                if (companyApp != null)
                {
                    // ShareToFriendMessage is filled positionally: {0} app name, {1} Android link,
                    // {2} iOS link, {3} referral code.
                    await Share.RequestAsync(new ShareTextRequest
                    {
                        Text = string.Format(AppResources.ShareToFriendMessage, AppInfo.Name, companyApp.AndroidDownloadURL, companyApp.iOSDownloadURL, refCode),
                        Title = AppResources.ShareDownloadLinkTo
                    });
                }

            }

            // Re-enabled after the using block, so the flag is restored whether or not a share
            // sheet was shown.
            PressEnabled = true;
        }
        /// <summary>
        /// Runs on every appearance, so returning to the page reloads settings, modules and
        /// membership data and rebuilds the card.
        /// </summary>
        protected override async void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);

            // Settings are loaded to completion before ControlModule reads the module list, so the
            // lucky-draw flag reflects the loaded settings.
            AppSettings.Instance.Load().Wait();
            await ControlModule();
            using (UserDialogs.Instance.Loading(AppResources.Loading, null, null, true))
            {
                // Membership loading runs under a cancellable loading overlay that is closed once
                // the card has been rebuilt.
                await GetMemberDetails();
                UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// Fills the shared Membership object from the app's membership plan, then loads the user's
        /// account and redraws the card; with no plan it only clears HasMembershipModule and leaves
        /// everything else as it was.
        /// </summary>
        async Task GetMemberDetails()
        {
            var data = await _memebershipService.GetAppMembership();
            if (data == null)
            {
                HasMembershipModule = false; return;
            }
            if (data != null)
            {
                // Clearing first keeps repeated appearances from appending the same benefits
                // again.
                Membership.MemberBenefits.Clear();
                HasMembershipModule = true;
                Membership.Id = data.Id;
                Membership.Name = data.Name;
                Membership.Quantity = data.FreebieQuantity;
                Membership.DurationInMonth = data.DurationInMonth;
                // Prices become display strings; OriginalPrice is set only when higher than the
                // selling price, for example 120 against 99 sets "120", while an equal price
                // leaves whatever value it held before.
                Membership.SellingPrice = data.SellingPrice.ToString();
                if (data.OriginalPrice > data.SellingPrice)
                {
                    Membership.OriginalPrice = data.OriginalPrice.ToString();
                }
                Membership.HighlightMessage = data.HighlightMessage;
                // Each benefit becomes a view model whose Description takes the benefit title and
                // whose IconImage takes its icon URL, added in the order returned.
                foreach (var benefit in data.Benefits)
                {
                    var bene = new BenefitsViewModel();
                    bene.Description = benefit.Title;
                    bene.IconImage = benefit.IconUrl;
                    Membership.MemberBenefits.Add(bene);
                }
                // Must finish before SetMemberCardDetails, which branches on IsUserAMember and
                // reads MembershipAccount, both of which are set here.
                await GetMemberAccountDetailsAsync();
                SetMemberCardDetails();
            }
        }

        /// <summary>
        /// Replaces MembershipAccount with a fresh view model when the service returns an account,
        /// or sets it to null when there is none, and updates IsUserAMember and
        /// IsFreebiesValidToClaim to match.
        /// </summary>
        async Task GetMemberAccountDetailsAsync()
        {
            var accountDetails = await _memebershipService.GetMembershipAccount();
            if (accountDetails != null)
            {
                MembershipAccount = new MembershipAccountViewModel();
                MembershipAccount.JoinDate = accountDetails.StartDate;
                MembershipAccount.ExpiringDate = accountDetails.EndDate;
                MembershipAccount.VoucherBalance = accountDetails.VoucherBalance;
                // A claimed freebie makes claiming invalid, for example FreebieClaimed true gives
                // false.
                IsFreebiesValidToClaim = !accountDetails.FreebieClaimed;
                IsUserAMember = true;
            }
            else
            {
                MembershipAccount = null;
                IsUserAMember = false;
            }

        }

        /// <summary>
        /// Rebuilds the member card by emptying the view's _membercardContent and adding new
        /// controls; it casts CurrentPage to the settings page, so it relies on that page being
        /// current.
        /// </summary>
        void SetMemberCardDetails()
        {
            var SettingsPage = this.CurrentPage as Page.Settings.SettingsPage;
            SettingsPage._membercardContent.Children.Clear();
            if (!IsUserAMember)
            {
                // Non-members cannot claim freebies, so the flag is forced off no matter what an
                // earlier load set.
                IsFreebiesValidToClaim = false;
                HeaderText = "Join " + Membership.Name;
                BottomText = "View all benefits";
                // Highlights are one semicolon-separated string; "Free drink; 10% off" gives two
                // rows, and a null message gives none.
                var highlights = Membership?.HighlightMessage?.Split(';') ?? new string[0];
                foreach (var highlight in highlights)
                {
                    StackLayout st = new StackLayout()
                    {
                        Orientation = StackOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.CenterAndExpand
                    };
                    // A 5x5 dot with corner radius 3, so it renders round, used as the bullet
                    // before each highlight.
                    BoxView boxView = new BoxView()
                    {
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Center,
                        CornerRadius = 3,
                        HeightRequest = 5,
                        WidthRequest = 5,
                        BackgroundColor = Utils.GetMyBackgroundColor()
                    };
                    // Trimming drops the space after each semicolon, so " 10% off" shows as "10%
                    // off".
                    Label label = new Label()
                    {
                        Text = highlight.Trim() ?? "",
                        TextColor = Utils.GetMyBackgroundColor(),
                        FontSize = 14,
                        FontFamily = "RegularSFProDisplay"
                    };
                    st.Children.Add(boxView);
                    st.Children.Add(label);
                    SettingsPage._membercardContent.Children.Add(st);
                }
            }
            else
            {
                // For members the card shows the voucher balance and the expiry date as two labels
                // pushed toward the bottom.
                Label lb2 = new Label()
                {
                    Text = $"Balance: {MembershipAccount.VoucherBalance}",
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    TextColor = Utils.GetMyBackgroundColor(),
                    FontSize = 17,
                    FontFamily = "RegularSFProDisplay"
                };

                HeaderText = Membership.Name + " Member";
                Label lb3 = new Label()
                {
                    Text = "Expiring at " + MembershipAccount.ExpiringDate.ToString("dd/MM/yyyy"),
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    TextColor = Utils.GetMyBackgroundColor(),
                    FontSize = 17,
                    FontFamily = "RegularSFProDisplay"
                };
                SettingsPage._membercardContent.Children.Add(lb2);
                SettingsPage._membercardContent.Children.Add(lb3);
                BottomText = "View membership details";
            }
        }
        /// <summary>
        /// A guest is sent straight to login with no prompt; a signed-in user must confirm, after
        /// which the session is cleared and push notifications are unsubscribed.
        /// </summary>
        async Task LogOutAsync()
        {
            var userId = await _securityTokenDataStore.GetUserSubAsync();
            if (string.IsNullOrEmpty(userId))
            {
                Utils.GoLoginFromGuest();
                return;
            }
            if (!PressEnabled)
                return;
            PressEnabled = false;
            // Choosing No skips both logout and unsubscribe, and the PressEnabled flag is still
            // restored below.
            if (await CurrentPage.DisplayAlert("", AppResources.DoYouWantToLogOut, AppResources.Yes, AppResources.No))
            {
                Utils.Logout();
                _pushNotificationService.Unsubcribe();
            }
            PressEnabled = true;
        }

        /// <summary>
        /// Opens the FAQ page modally, guarded only by PressEnabled.
        /// </summary>
        async Task GoFAQPageAsync()
        {
            if (!PressEnabled)
                return;
            PressEnabled = false;
            await CoreMethods.PushPageModelWithNewNavigation<FAQPageModel>(null, true);
            PressEnabled = true;
        }

        /// <summary>
        /// Login-gated like the voucher and lucky-draw actions, opening the profile page once a
        /// user sub is stored.
        /// </summary>
        async Task GoProfilePageAsync()
        {
            var userId = await _securityTokenDataStore.GetUserSubAsync();
            if (string.IsNullOrEmpty(userId))
            {
                if (await App.Current.MainPage.DisplayAlert(AppResources.LoginRequired, AppResources.LoginToCont, AppResources.OK, AppResources.NotNow))
                {
                    Utils.GoLoginFromGuest();
                }
                return;
            }
            if (!PressEnabled)
                return;
            PressEnabled = false;
            await CoreMethods.PushPageModelWithNewNavigation<RetailMyProfilePageModel>(null, true);
            PressEnabled = true;
        }
    }
}
