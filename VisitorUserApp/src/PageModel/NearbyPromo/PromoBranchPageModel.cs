/*
 * Shows the notices of one company branch and lets the user open a notice, the branch menu, or the
 * company's app download link. Init takes a NoticeViewModel and keeps its branch id, plus its
 * company profile id as a string. When the view appears with an empty list, the branch's notices
 * are fetched, each notice's image URLs get the photo domain prepended, a formatted date and first
 * image URL are set on it, and the branch and company names are taken from the first notice. Page
 * pushes are guarded by PressEnabled so repeated taps do not push twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using VisitorUserApp.Abstractions;
using VisitorUserApp.Abstractions.Company;
using VisitorUserApp.Resources.Language;
using VisitorUserApp.ViewModel.Notice;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace VisitorUserApp.PageModel.NearbyPromo
{
    public class PromoBranchPageModel : BasePageModel
    {
        readonly INoticeService _noticeService;
        readonly ICompanyService _companyService;
        /// <summary>
        /// Set only by Init. It stays 0 when Init receives anything other than a NoticeViewModel.
        /// </summary>
        int _branchId;

        ICommand _getNoticeCommand;
        public ICommand GetNoticeCommand
        {
            get => _getNoticeCommand;
            set
            {
                if (Equals(_getNoticeCommand, value))
                {
                    return;
                }
                _getNoticeCommand = value;
                RaisePropertyChanged("GetNoticeCommand");
            }
        }
        ICommand _goNoticeDetailsPageCommand;
        public ICommand GoNoticeDetailsPageCommand
        {
            get => _goNoticeDetailsPageCommand;
            set
            {
                if (Equals(_goNoticeDetailsPageCommand, value))
                {
                    return;
                }
                _goNoticeDetailsPageCommand = value;
                RaisePropertyChanged("GoNoticeDetailsPageCommand");
            }
        }
        ICommand _goToMenuCommand;
        public ICommand GoToMenuCommand
        {
            get => _goToMenuCommand;
            set
            {
                if (Equals(_goToMenuCommand, value))
                {
                    return;
                }
                _goToMenuCommand = value;
                RaisePropertyChanged("GoToMenuCommand");
            }
        }
        ICommand _downloadAppCommand;
        public ICommand DownloadAppCommand
        {
            get => _downloadAppCommand;
            set
            {
                if (Equals(_downloadAppCommand, value))
                {
                    return;
                }
                _downloadAppCommand = value;
                RaisePropertyChanged("DownloadAppCommand");
            }
        }
        bool _isNoticeRefreshing;
        public bool IsNoticeRefreshing
        {
            get => _isNoticeRefreshing;
            set
            {
                if (_isNoticeRefreshing == value)
                {
                    return;
                }
                _isNoticeRefreshing = value;
                RaisePropertyChanged("IsNoticeRefreshing");
            }
        }
        string _branchName;
        public string BranchName
        {
            get => _branchName;
            set
            {
                if (string.Equals(_branchName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _branchName = value;
                RaisePropertyChanged("BranchName");
            }
        }
        string _companyName;
        public string CompanyName
        {
            get => _companyName;
            set
            {
                if (string.Equals(_companyName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _companyName = value;
                RaisePropertyChanged("CompanyName");
            }
        }
        /// <summary>
        /// Kept as text. It is passed as is to GetAppDownloadLink and parsed back to an int for
        /// every fetched notice.
        /// </summary>
        string _companyId;
        public string CompanyId
        {
            get => _companyId;
            set
            {
                if (string.Equals(_companyId, value, StringComparison.Ordinal))
                {
                    return;
                }
                _companyId = value;
                RaisePropertyChanged("CompanyId");
            }
        }
        NoticeViewModel _selectedNotice;
        public NoticeViewModel SelectedNotice
        {
            get => _selectedNotice;
            set
            {
                if (Equals(_selectedNotice, value))
                {
                    return;
                }
                _selectedNotice = value;
                RaisePropertyChanged("SelectedNotice");
            }
        }
        /// <summary>
        /// Each fetch assigns a new collection, so this setter raises PropertyChanged and bindings
        /// switch to the new list.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<NoticeViewModel> _notices 
            = new System.Collections.ObjectModel.ObservableCollection<NoticeViewModel>();
        public System.Collections.ObjectModel.ObservableCollection<NoticeViewModel> Notices
        {
            get => _notices;
            set
            {
                if (Equals(Notices, value))
                {
                    return;
                }
                _notices = value;
                RaisePropertyChanged("Notices");
            }
        }

        public PromoBranchPageModel(INoticeService noticeService, ICompanyService companyService)
        {
            _noticeService = noticeService;
            _companyService = companyService;
            GetNoticeCommand = new Command(async () => await GetBranchNoticeAsync());
            GoNoticeDetailsPageCommand = new Command(async () => await GoNoticeDetailsPageAsync());
            GoToMenuCommand = new Command(async () => await GoToMenuAsync());
            DownloadAppCommand = new Command(async () => await DownloadAppAsync());
        }

        /// <summary>
        /// Asks the company service for the download links under CompanyId. The Android link is
        /// used when running on Android, and the iOS link on any other platform. It is opened in
        /// the external browser only when non-empty, so a missing link just closes the loading
        /// dialog.
        /// </summary>
        async Task DownloadAppAsync()
        {
            using (UserDialogs.Instance.Loading(AppResources.Loading))
            {
                var app = await _companyService.GetAppDownloadLink(CompanyId);

                if (Device.RuntimePlatform == Device.Android)
                {
                    var url = app?.AndroidDownloadURL;
                    if(!string.IsNullOrEmpty(url))
                        await Browser.OpenAsync(url, BrowserLaunchMode.External);
                }
                else
                {
                    var url = app?.iOSDownloadURL;
                    if(!string.IsNullOrEmpty(url))
                        await Browser.OpenAsync(url, BrowserLaunchMode.External);
                }

                UserDialogs.Instance.HideLoading();
            }
        }


        public override void Init(object initData)
        {
            base.Init(initData);
            // Both the branch id and the company profile id come from the notice that led here.
            if (initData is NoticeViewModel branchId)
            {
                _branchId = branchId.BranchId;
                CompanyId = branchId.CompanyProfileId.ToString();
            }
        }

        protected async override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            // Fetching only when the list is empty means returning from a detail page does not
            // reload. A failed fetch leaves the list empty, so the next appearance tries again.
            if (Notices.Count == 0)
                await GetBranchNoticeAsync();
        }

        async Task GoToMenuAsync()
        {
            if (!PressEnabled)
            {
                return;
            }
            PressEnabled = false;
            // The branch id is the init data for the menu page.
            await CoreMethods.PushPageModelWithNewNavigation<PromoBranchMenuPageModel>(_branchId);
            PressEnabled = true;
        }

        /// <summary>
        /// Opens the tapped notice on a new navigation stack. SelectedNotice is cleared afterwards
        /// because its setter ignores an unchanged value, which lets the same notice be tapped
        /// again.
        /// </summary>
        async Task GoNoticeDetailsPageAsync()
        {
            if (SelectedNotice == null)
            {
                return;
            }
            if (!PressEnabled)
            {
                return;
            }
            PressEnabled = false;
            await CoreMethods.PushPageModelWithNewNavigation<PromoBranchNoticeDetailPageModel>(SelectedNotice);
            SelectedNotice = null;
            PressEnabled = true;
        }

        /// <summary>
        /// Loads the branch's notices while showing a loading dialog and the refresh indicator. Any
        /// exception is swallowed, so a failure simply ends with no notices.
        /// </summary>
        async Task GetBranchNoticeAsync()
        {
            using (UserDialogs.Instance.Loading(AppResources.Loading))
            {
                IsNoticeRefreshing = true;
                try
                {
                    // Clearing first makes the old notices disappear as soon as a refresh starts.
                    Notices.Clear();
                    List<NoticeViewModel> noticeViewModels = await _noticeService.GetNoticeByCompanyBranch(_branchId);

                    foreach (NoticeViewModel noticeViewModel in noticeViewModels)
                    {
                        if (noticeViewModel.ImageMedia != null)
                        {
                            foreach (Media media in noticeViewModel.ImageMedia)
                            {
                                // The service returns image paths without the photo domain. Each
                                // path gets the domain prepended so the page can load it.
                                media.Url = Utils.GetPhotoDomain() + media.Url;
                            }
                        }

                        // Formats the creation time as a two-digit day, the abbreviated month name
                        // and a four-digit year.
                        noticeViewModel.DateMessage = noticeViewModel.CreatedTime.ToString("dd MMM yyyy") ?? "";
                        // Uses the first image's already prefixed URL, or null when the notice has
                        // no images.
                        noticeViewModel.ImageUrl = noticeViewModel.ImageMedia?.FirstOrDefault()?.Url;
                        // Stamps each notice with this page's company id so pages opened from it
                        // can read it.
                        noticeViewModel.CompanyProfileId = int.Parse(CompanyId ?? "0");
                    }

                    // The names come from the first notice. Both become null when the branch has
                    // no notices.
                    BranchName = noticeViewModels.FirstOrDefault()?.BranchName;
                    CompanyName = noticeViewModels.FirstOrDefault()?.CompanyNameDisplay;

                    Notices = new System.Collections.ObjectModel.ObservableCollection<NoticeViewModel>(noticeViewModels);

                    UserDialogs.Instance.HideLoading();
                }
                catch (Exception)
                {
                    // A failed fetch leaves the list empty.
                }
                finally
                {
                    // Runs on success and failure alike, so the refresh indicator never stays on.
                    IsNoticeRefreshing = false;
                }
            }
        }
    }
}
