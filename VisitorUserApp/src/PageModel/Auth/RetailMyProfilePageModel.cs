/*
 * Drives the user's profile screen. When the view appears without a loaded user, it fetches the
 * user's details from the user service, fills the editable fields, and sets the page's QR code to
 * the user's sub from the token store. The photo can be replaced through an action sheet that
 * leads either to the front camera or to the gallery. The chosen file is kept in one field,
 * previewed on the page's image control, and uploaded with the other fields when the profile is
 * updated. Other commands open the change-password page in a new navigation stack and show the sub
 * as a QR popup. Button handlers share the PressEnabled flag to ignore repeated taps, and any
 * popups still open are closed when the view disappears.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using FFImageLoading.Forms;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Services;
using VisitorUserApp.Abstractions.Auth;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.DTO.Auth;
using VisitorUserApp.Page.Auth;
using VisitorUserApp.Page.PopUp;
using VisitorUserApp.Resources.Language;
using VisitorUserApp.ViewModel.Auth;
using Xamarin.Forms;
using ItemTappedEventArgs = Xamarin.Forms.ItemTappedEventArgs;
using PhotoSize = Plugin.Media.Abstractions.PhotoSize;

namespace VisitorUserApp.PageModel.Auth
{
    public class RetailMyProfilePageModel : BasePageModel
    {
        #region Properties

        /// <summary>
        /// Holds the fetched profile. It stays null until GetDetailsAsync gets a user, and
        /// ViewIsAppearing uses that null to decide whether to load again.
        /// </summary>
        private UserViewModel _user;

        public UserViewModel User
        {
            get => _user;
            set
            {
                if (Equals(_user, value))
                {
                    return;
                }

                _user = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Latest photo from the camera or the gallery. A cancelled capture or pick keeps the
        /// previous one, and once set it is sent with every profile update.
        /// </summary>
        private MediaFile _facePhotoMedia;

        private ICommand _getDetailsCommand;

        public ICommand GetDetailsCommand
        {
            get => _getDetailsCommand;
            set
            {
                if (Equals(_getDetailsCommand, value))
                {
                    return;
                }

                _getDetailsCommand = value;
                RaisePropertyChanged();
            }
        }

        private ICommand _updateProfileCommand;

        public ICommand UpdateProfileCommand
        {
            get => _updateProfileCommand;
            set
            {
                if (Equals(_updateProfileCommand, value))
                {
                    return;
                }

                _updateProfileCommand = value;
                RaisePropertyChanged();
            }
        }

        private ICommand _openCameraCommand;

        public ICommand OpenCameraCommand
        {
            get => _openCameraCommand;
            set
            {
                if (Equals(_openCameraCommand, value))
                {
                    return;
                }

                _openCameraCommand = value;
                RaisePropertyChanged();
            }
        }

        private ICommand _goToChangePasswordCommand;

        public ICommand GoToChangePasswordCommand
        {
            get => _goToChangePasswordCommand;
            set
            {
                if (Equals(_goToChangePasswordCommand, value))
                {
                    return;
                }

                _goToChangePasswordCommand = value;
                RaisePropertyChanged();
            }
        }

        private ICommand _popQrCodeCommand;

        public ICommand PopQrCodeCommand
        {
            get => _popQrCodeCommand;
            set
            {
                if (Equals(_popQrCodeCommand, value))
                {
                    return;
                }

                _popQrCodeCommand = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// FirstName, MobileNumber, Email and Birthday are the editable copies bound to the form.
        /// UpdateProfileAsync reads these fields, not User.
        /// </summary>
        private string _firstName;

        public string FirstName
        {
            get => _firstName;
            set
            {
                if (string.Equals(_firstName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _firstName = value;
                RaisePropertyChanged();
            }
        }

        private string _mobileNumber;
        
        public string MobileNumber
        {
            get => _mobileNumber;
            set
            {
                if (string.Equals(_mobileNumber, value, StringComparison.Ordinal))
                {
                    return;
                }

                _mobileNumber = value;
                RaisePropertyChanged();
            }
        }

        private string _email;

        public string Email
        {
            get => _email;
            set
            {
                if (string.Equals(_email, value, StringComparison.Ordinal))
                {
                    return;
                }

                _email = value;
                RaisePropertyChanged();
            }
        }

        private DateTime? _birthday;

        public DateTime? Birthday
        {
            get => _birthday;
            set
            {
                if (Equals(_birthday, value))
                {
                    return;
                }

                _birthday = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The user's sub from the security token store. It is the value of the page's QR code and
        /// the content of the QR popup.
        /// </summary>
        private string _appSub;

        public string AppSub
        {
            get => _appSub;
            set
            {
                if (string.Equals(_appSub, value, StringComparison.Ordinal))
                {
                    return;
                }

                _appSub = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        private readonly ISecurityTokenDataStore _securityTokenDataStore;
        private readonly IUserService _userService;
        
        public RetailMyProfilePageModel(IUserService userService, ISecurityTokenDataStore securityTokenDataStore)
        {
            _userService = userService;
            _securityTokenDataStore = securityTokenDataStore;
            
            // Command does not await these async lambdas, so every handler except GetDetailsAsync
            // guards itself with PressEnabled against overlapping runs.
            UpdateProfileCommand = new Command(async () => await UpdateProfileAsync());
            GetDetailsCommand = new Command(async () => await GetDetailsAsync());
            OpenCameraCommand = new Command(async () => await EditPhotoAsync());
            GoToChangePasswordCommand = new Command(async () => await GoToChangePasswordAsync());
            PopQrCodeCommand = new Command(async () => await PopQrCodeAsync());
        }
        
        /// <summary>
        /// Shows AppSub as a QR code in a popup. AppSub is only set once GetDetailsAsync has loaded
        /// a user.
        /// </summary>
        private async Task PopQrCodeAsync()
        {
            if (!PressEnabled)
            {
                return;
            }
            
            PressEnabled = false;

            await PopupNavigation.Instance.PushAsync(
                new QrCodePopupPage(
                    AppSub), true);

            PressEnabled = true;
        }
        
        private async Task GoToChangePasswordAsync()
        {
            if (PressEnabled)
            {
                PressEnabled = false;

                // Pushed with a new navigation stack. PressEnabled comes back when the push
                // completes.
                await CoreMethods.PushPageModelWithNewNavigation<ChangePasswordPageModel>();

                PressEnabled = true;
            }
        }

        private async Task EditPhotoAsync()
        {
            if (PressEnabled)
            {
                PressEnabled = false;
                var cameraTitle = AppResources.Camera;
                var pickPhotoTitle = AppResources.PickPhoto;
                var cancelTitle = AppResources.Cancel;
                // The result is compared by its localized title text, so the Camera, PickPhoto and
                // Cancel strings must all differ. Any result that matches neither photo option
                // just re-enables presses.
                var action = await CurrentPage.DisplayActionSheet(AppResources.ChooseOne,
                    cancelTitle,
                    null,
                    cameraTitle, pickPhotoTitle);

                if (action == cancelTitle)
                {
                    PressEnabled = true;
                    return;
                }

                if (action == cameraTitle)
                {
                    await OpenCameraAsync();
                }
                else if (action == pickPhotoTitle)
                {
                    await PickPhotoAsync();
                }

                PressEnabled = true;
            }
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            
            // Loads only when no user is held yet. If a fetch returned null, the next appearance
            // tries again.
            if (User == null)
            {
                GetDetailsCommand.Execute(null);
            }
        }
        
        private async Task GetDetailsAsync()
        {
            // The cast gives access to the page's QR code view, which is written at the end of the
            // method.
            var page = CurrentPage as RetailMyProfilePage;

            // The stored image name from the service is appended to this base. For example, a name
            // of a.jpg gives the photo domain followed by myprofileimages/a.jpg.
            var fullPath = Utils.GetPhotoDomain() + "myprofileimages/";

            using (UserDialogs.Instance.Loading(AppResources.Loading))
            {
                // A null result leaves User as it was, so the fields below are filled only if this
                // call or an earlier one produced a user.
                var user = await _userService.GetUserInfoAsync();
                if (user != null)
                {
                    User = new UserViewModel();
                    User.FirstName = user.FirstName;
                    User.LastName = user.LastName;
                    User.IdentityNumber = user.IcPassport;
                    User.MobileNumber = user.Phone;
                    User.ProfileImageUrl = fullPath + user.ProfileImageUrl;
                    User.Email = user.Email;
                    User.Location = user.Location;
                    User.DOB = user.Birthday;
                }
                // The indicator is hidden before the sub is fetched, so that wait shows no
                // indicator.
                UserDialogs.Instance.HideLoading();
                if (User != null)
                {
                    FirstName = User?.FirstName;
                    MobileNumber = User?.MobileNumber;
                    Email = User?.Email;
                    Birthday = User?.DOB;
                    // The chained assignment gives the page's QR code and AppSub the same sub
                    // value.
                    page._qrCode.BarcodeValue = AppSub = await _securityTokenDataStore.GetUserSubAsync();
                }
            }
        }

        private async Task UpdateProfileAsync()
        {
            using (UserDialogs.Instance.Loading(AppResources.Loading))
            {
                if (PressEnabled)
                {
                    PressEnabled = false;

                    // Email is sent as Username. The company id comes from Utils, not from the
                    // loaded user.
                    var userDto = new UserDTO
                    {
                        FirstName = FirstName,
                        Phone = MobileNumber,
                        Username = Email,
                        CompanyId = Utils.GetCompanyId(),
                        Birthday = Birthday
                    };

                    // The photo stream is attached only after a photo has been taken or picked.
                    // Otherwise the update carries no photo.
                    if (_facePhotoMedia != null)
                    {
                        userDto.FacePhoto = _facePhotoMedia.GetStream();
                    }

                    // The service's boolean result chooses between the success alert and the
                    // failure alert. Presses are re-enabled only after the user dismisses the
                    // alert.
                    if (await _userService.UpdateUserProfileAsync(userDto))
                    {
                        await CurrentPage.DisplayAlert($"", AppResources.ProfileUpdateSuccessfully,
                            AppResources.OK);
                    }
                    else
                    {
                        await CurrentPage.DisplayAlert(AppResources.Alert,
                            AppResources.ProfileFailToUpdate,
                            AppResources.OK);
                    }
                    UserDialogs.Instance.HideLoading();
                    PressEnabled = true;
                }
            }
        }

        private async Task PickPhotoAsync()
        {
            // Without read-storage permission the method returns silently and the photo stays
            // unchanged.
            var checkStorage = await Utils.IsReadStoragePermissionGranted();
            if (!checkStorage)
                return;

            var page = CurrentPage as RetailMyProfilePage;

            await CrossMedia.Current.Initialize();
            // Without gallery support the user gets an alert and the photo stays unchanged.
            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                await CurrentPage.DisplayAlert(AppResources.NotSupported, AppResources.DeviceNoThisFunctionality,
                    AppResources.OK);
                return;
            }

            // Medium asks the media plugin to shrink the picked image before returning it.
            var pickMediaOptions = new PickMediaOptions
            {
                PhotoSize = PhotoSize.Medium
            };

            var selectedImage = await CrossMedia.Current.PickPhotoAsync(pickMediaOptions);

            // A cancelled pick returns null, so the previous photo is kept.
            _facePhotoMedia = selectedImage ?? _facePhotoMedia;

            if (_facePhotoMedia != null)
            {
                UserDialogs.Instance.HideLoading();
                // The factory opens a fresh stream from the file each time the image loads, and
                // the same file later feeds the upload.
                page._profileImage.Source = ImageSource.FromStream(() => _facePhotoMedia.GetStream());
            }
        }

        private async Task OpenCameraAsync()
        {
            // Both camera and write-storage permission are needed. Either refusal ends the method
            // without a message.
            var checkCamera = await Utils.IsCameraPermissionGranted();

            if (!checkCamera)
                return;

            var checkStorage = await Utils.IsWriteStoragePermissionGranted();

            if (!checkStorage)
                return;

            await CrossMedia.Current.Initialize();
            // A camera must be present and photo capture supported; otherwise an alert explains
            // why nothing happens.
            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await CurrentPage.DisplayAlert(AppResources.NoCamera, ":( " + AppResources.NoCameraAvailable,
                    AppResources.OK);
                return;
            }

            using (UserDialogs.Instance.Loading(AppResources.PleaseWait))
            {
                await SetSelfieImage();
                UserDialogs.Instance.HideLoading();
            }
        }

        private async Task SetSelfieImage()
        {
            // Returns quietly when the current page is not the profile page, because the preview
            // needs that page's image control.
            var page = CurrentPage as RetailMyProfilePage;
            
            if (page == null)
                return;

            // Uses the front camera with no cropping or rotation.
            MediaFile file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
            {
                DefaultCamera = CameraDevice.Front,
                AllowCropping = false,
                RotateImage = false
            });

            // A cancelled capture returns null, so the previous photo is kept.
            _facePhotoMedia = file ?? _facePhotoMedia;


            if (_facePhotoMedia != null)
            {
                UserDialogs.Instance.HideLoading();
                page._profileImage.Source =
                    ImageSource.FromStream(() => _facePhotoMedia.GetStream());
            }
        }
        
        /// <summary>
        /// Closes every popup still on the stack, such as the QR code popup, so none stays open
        /// after the page is left.
        /// </summary>
        protected override async void ViewIsDisappearing(object sender, EventArgs e)
        {
            base.ViewIsDisappearing(sender, e);

            if (PopupNavigation.Instance.PopupStack.Any())
            {
                await PopupNavigation.Instance.PopAllAsync(true);
            }
        }
    }
}
