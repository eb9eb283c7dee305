/*
 * Backs the registration form. Field values live in the User view model, which Init can replace
 * with one handed in. CreateProfileCommand checks the form and the IsRead flag, then builds a
 * UserDTO and calls IUserService.RegisterNewAsync. A face photo can be taken with the front camera
 * or picked from the gallery through Plugin.Media; it is kept on User.FacePhotoMedia and previewed
 * on the CreateProfilePage, and ViewIsAppearing redraws that preview when the page shows again.
 * The photo, navigation and create commands first check and clear PressEnabled and set it back
 * when done, so their taps cannot overlap.
 */
using Acr.UserDialogs;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using VisitorUserApp.Abstractions.Auth;
using VisitorUserApp.DTO.Auth;
using VisitorUserApp.Page.Auth;
using VisitorUserApp.PageModel.Settings;
using VisitorUserApp.Resources.Language;
using VisitorUserApp.ViewModel.Auth;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace VisitorUserApp.PageModel.Auth
{
    public class CreateProfilePageModel : BasePageModel
    {
        #region ICommand
        ICommand _openSelfieCameraCommand;
        public ICommand OpenSelfieCameraCommand
        {
            get
            {
                return _openSelfieCameraCommand;
            }

            set
            {
                if (Equals(_openSelfieCameraCommand, value))
                {
                    return;
                }

                _openSelfieCameraCommand = value;
                RaisePropertyChanged(nameof(OpenSelfieCameraCommand));
            }
        }

        ICommand _openDocumentCameraCommand;
        public ICommand OpenDocumentCameraCommand
        {
            get
            {
                return _openDocumentCameraCommand;
            }

            set
            {
                if (Equals(_openDocumentCameraCommand, value))
                {
                    return;
                }

                _openDocumentCameraCommand = value;
                RaisePropertyChanged(nameof(OpenDocumentCameraCommand));
            }
        }

        ICommand _createProfileCommand;
        public ICommand CreateProfileCommand
        {
            get
            {
                return _createProfileCommand;
            }

            set
            {
                if (Equals(_createProfileCommand, value))
                {
                    return;
                }

                _createProfileCommand = value;
                RaisePropertyChanged(nameof(CreateProfileCommand));
            }
        }

        ICommand _goTNCPageCommand;
        public ICommand GoTNCPageCommand
        {
            get
            {
                return _goTNCPageCommand;
            }

            set
            {
                if (Equals(_goTNCPageCommand, value))
                {
                    return;
                }

                _goTNCPageCommand = value;
                RaisePropertyChanged(nameof(GoTNCPageCommand));
            }
        }

        ICommand _goPrivacyPageCommand;
        public ICommand GoPrivacyPageCommand
        {
            get
            {
                return _goPrivacyPageCommand;
            }

            set
            {
                if (Equals(_goPrivacyPageCommand, value))
                {
                    return;
                }

                _goPrivacyPageCommand = value;
                RaisePropertyChanged(nameof(GoPrivacyPageCommand));
            }
        }

        ICommand _whyIcCommand;
        public ICommand WhyIcCommand
        {
            get
            {
                return _whyIcCommand;
            }

            set
            {
                if (Equals(_whyIcCommand, value))
                {
                    return;
                }

                _whyIcCommand = value;
                RaisePropertyChanged(nameof(WhyIcCommand));
            }
        }

        /// <summary>
        /// Starts as an empty view model, and Init only swaps in a non-null one, so the code below
        /// reads User.FacePhotoMedia and the other fields without a null check.
        /// </summary>
        UserViewModel _user = new UserViewModel();
        public UserViewModel User
        {
            get
            {
                return _user;
            }

            set
            {
                if (Equals(_user, value))
                {
                    return;
                }

                _user = value;
                RaisePropertyChanged(nameof(User));
            }
        }

        /// <summary>
        /// Read by CreateProfileAsync after the form checks pass; while it is false, registration
        /// is refused with the read-terms alert.
        /// </summary>
        bool _isRead = false;
        public bool IsRead
        {
            get
            {
                return _isRead;
            }

            set
            {
                if (_isRead == value)
                {
                    return;
                }

                _isRead = value;
                RaisePropertyChanged(nameof(IsRead));
            }
        }
        #endregion

        readonly IUserService _userService;
        public CreateProfilePageModel(IUserService userService)
        {
            _userService = userService;

            OpenSelfieCameraCommand = new Command(async () => { await UpdatePhotoAsync(); });
            CreateProfileCommand = new Command(async () => { await CreateProfileAsync(); });
            GoTNCPageCommand = new Command(async () => { await GoTNCPageAsync(); });
            GoPrivacyPageCommand = new Command(async () => { await GoPrivacyPageAsync(); });
            WhyIcCommand = new Command(async () => { await WhyIcAsync(); });
        }

        async Task WhyIcAsync()
        {
            // The app name from Xamarin.Essentials AppInfo fills the format slot in the resource
            // text.
            await CurrentPage.DisplayAlert(AppResources.Info, string.Format(AppResources.ProvideBirthdayReasons, AppInfo.Name), AppResources.OK);
        }

        async Task UpdatePhotoAsync()
        {
            if (PressEnabled == false) return;
            // Cleared before the action sheet opens, so a second tap cannot open another one. Each
            // branch below, cancel included, sets it back.
            PressEnabled = false;

            var choosePhoto = AppResources.PickPhoto;
            var camera = AppResources.Camera;
            var cancel = AppResources.Cancel;

            // DisplayActionSheet returns the text of the tapped button, so the choice is matched
            // against the same resource strings passed in. A result that matches none of them just
            // re-enables presses below.
            var choice = await CurrentPage.DisplayActionSheet(AppResources.ChooseOne, cancel, null, camera, choosePhoto);
            if (choice == cancel)
            {
                PressEnabled = true;
                return;
            }
            else if (choice == camera)
            {
                await OpenSelfieCameraAsync();
            }
            else if (choice == choosePhoto)
            {
                await PickPhotoAsync();
            }
            PressEnabled = true;
        }

        /// <summary>
        /// Only a UserViewModel replaces User; other or null data leave the empty one from the
        /// field initializer.
        /// </summary>
        public override void Init(object initData)
        {
            base.Init(initData);

            if (initData != null && initData is UserViewModel)
            {
                User = initData as UserViewModel;
            }
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);

            // A photo already on User is previewed again: the placeholder layout and the warning
            // are hidden and the captured image is shown.
            if (User.FacePhotoMedia != null)
            {
                var page = CurrentPage as CreateProfilePage;
                if (page == null) return;
                page._profileImageWarn.IsVisible = false;
                page._ppLayout.IsVisible = false;
                page._capturedProfileImage.IsVisible = true;
                // FromStream takes a factory, so each time the image loads it opens a fresh stream
                // from the media file rather than reusing a consumed one.
                page._capturedProfileImage.Source = ImageSource.FromStream(() => { return User.FacePhotoMedia.GetStream(); });
            }
        }

        #region Method
        async Task GoTNCPageAsync()
        {
            if (PressEnabled == false) return;
            PressEnabled = false;

            // Pushed with no init data, not as a modal, and animated.
            await CoreMethods.PushPageModel<TermsOfServicePageModel>(null, false, true);

            PressEnabled = true;
        }

        async Task GoPrivacyPageAsync()
        {
            if (PressEnabled == false) return;
            PressEnabled = false;

            await CoreMethods.PushPageModel<PrivacyPolicyPageModel>(null, false, true);

            PressEnabled = true;
        }

        async Task CreateProfileAsync()
        {
            if (PressEnabled == false) return;
            PressEnabled = false;

            // The loading dialog covers validation and registration. HideLoading is called
            // explicitly, and the using block also disposes the dialog.
            using (var dialog = UserDialogs.Instance.Loading(AppResources.PleaseWait))
            {
                // Form errors are reported first; the terms alert is only reached once the form is
                // valid.
                if (await ValidateInformation())
                {
                    if (IsRead)
                    {
                        // The email doubles as the username, and the company comes from the app
                        // constant rather than the form.
                        var userDto = new UserDTO
                        {
                            Username = User.Email,
                            Email = User.Email,
                            FirstName = User.FirstName,
                            LastName = User.LastName,
                            Password = User.Password,
                            CompanyId = Constants.CompanyId,
                            Phone = User.MobileNumber,
                            IcPassport = User.IdentityNumber,
                            IntroducerCode = User.ReferralCode,
                            Birthday = User.DOB,
                        };

                        // Photos are optional; when present, GetStream gives the DTO a stream
                        // opened from the media file.
                        if (User.FacePhotoMedia != null)
                        {
                            userDto.FacePhoto = User.FacePhotoMedia.GetStream();
                        }

                        if (_icPhotoMedia != null)
                        {
                            userDto.DocumentCardPhoto = _icPhotoMedia.GetStream();
                        }


                        // Only success moves on to the main page. A false result leaves the user
                        // on this form, and this method shows no message.
                        if (await _userService.RegisterNewAsync(userDto))
                        {
                            GoToMainPageAsync();
                        }
                    }
                    else
                    {
                        await CurrentPage.DisplayAlert(AppResources.Alert, AppResources.ReadTncAndPrivacyPolicy, AppResources.OK);
                    }
                }
                UserDialogs.Instance.HideLoading();
            }
            PressEnabled = true;
        }

        #region Camera and gallery
        /// <summary>
        /// When set, its stream is sent as DocumentCardPhoto by CreateProfileAsync.
        /// </summary>
        MediaFile _icPhotoMedia = null;
        async Task PickPhotoAsync()
        {
            // Without read-storage permission the gallery is not opened, and nothing is shown
            // here.
            if (!await Utils.IsReadStoragePermissionGranted()) return;

            var page = CurrentPage as CreateProfilePage;
            // Initialize must run before the plugin's capability flags are read.
            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                await CurrentPage.DisplayAlert(AppResources.NotSupported, AppResources.DeviceNoThisFunctionality, AppResources.OK);
                return;
            }
            var pickMediaOptions = new PickMediaOptions()
            {
                PhotoSize = PhotoSize.Medium
            };
            // Cancelling the picker gives null, which keeps any photo picked before it along with
            // its preview image.
            User.FacePhotoMedia = await CrossMedia.Current.PickPhotoAsync(pickMediaOptions) ?? User.FacePhotoMedia;

            // The preview swap matches ViewIsAppearing and SetSelfieImage: hide the warning and
            // placeholder, then show the captured image.
            if (User.FacePhotoMedia != null)
            {
                UserDialogs.Instance.HideLoading();
                page._profileImageWarn.IsVisible = false;
                page._ppLayout.IsVisible = false;
                page._capturedProfileImage.IsVisible = true;
                page._capturedProfileImage.Source = ImageSource.FromStream(() => { return User.FacePhotoMedia.GetStream(); });
            }
        }

        async Task OpenSelfieCameraAsync()
        {
            // Both camera and write-storage permission are required; if either is refused, the
            // method returns quietly.
            if (!await Utils.IsCameraPermissionGranted()) return;
            if (!await Utils.IsWriteStoragePermissionGranted()) return;
            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await CurrentPage.DisplayAlert(AppResources.NoCamera, ":( " + AppResources.NoCameraAvailable, AppResources.OK);
                return;
            }

            // The loading dialog stays up while the camera is open, and SetSelfieImage hides it
            // early once a photo exists.
            using (var dialog = UserDialogs.Instance.Loading(AppResources.PleaseWait))
            {
                await SetSelfieImage();

                UserDialogs.Instance.HideLoading();
            }
        }
        #endregion

        #region Validation

        async Task<bool> ValidateInformation()
        {
            var validationResult = true;
            // Only the first name is checked: an empty one sets its warning label and shows the
            // required-info alert.
            if (!CheckTextField())
            {
                await CurrentPage.DisplayAlert(AppResources.Alert, AppResources.RequiredAllInfo, AppResources.OK);
                validationResult = false;
            }
            return validationResult;
        }

        bool CheckTextField()
        {
            var result = true;
            var page = CurrentPage as CreateProfilePage;
            // A CurrentPage that is not a CreateProfilePage fails validation.
            if (page == null) return false;
            if (string.IsNullOrEmpty(User.FirstName))
            {
                page._nameWarn.IsVisible = true;
                result = false;
            }

            return result;
        }

        async Task SetSelfieImage()
        {
            var page = CurrentPage as CreateProfilePage;
            if (page == null) return;

            var mediaOptions = new StoreCameraMediaOptions()
            {
                DefaultCamera = CameraDevice.Front,
                AllowCropping = true,
                RotateImage = false
            };

            // Front camera with cropping allowed, as this is a selfie. Cancelling returns null and
            // keeps any photo taken or picked before.
            User.FacePhotoMedia = await CrossMedia.Current.TakePhotoAsync(mediaOptions) ?? User.FacePhotoMedia;

            if (User.FacePhotoMedia != null)
            {
                // Hides the loading dialog opened by OpenSelfieCameraAsync as soon as a photo is
                // in hand; the caller hides it again afterwards.
                UserDialogs.Instance.HideLoading();
                page._profileImageWarn.IsVisible = false;
                page._ppLayout.IsVisible = false;
                page._capturedProfileImage.IsVisible = true;
                page._capturedProfileImage.Source = ImageSource.FromStream(() => { return User.FacePhotoMedia.GetStream(); });
            }
        }

        #endregion

        #endregion
    }
}
