/*
 * Backs the edit-profile screen. Init copies the name, mobile number, ID number and image URL from
 * the passed UserViewModel into separate bindable properties, so edits go to those properties and
 * leave User as it was passed in. OpenCameraCommand takes a new front-camera photo, keeps it in
 * _facePhotoMedia and shows it straight on the page's image. UpdateProfileCommand sends the edited
 * fields, the email as username and any new photo to IUserService.UpdateUserProfileAsync, then
 * closes the page on success. GoToChangePasswordCommand pushes the change-password page, and
 * PressEnabled guards each command against overlapping taps.
 */
using Acr.UserDialogs;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using VisitorUserApp.Abstractions.Auth;
using VisitorUserApp.DTO.Auth;
using VisitorUserApp.Page.Auth;
using VisitorUserApp.Resources.Language;
using VisitorUserApp.ViewModel.Auth;
using Xamarin.Forms;
using Plugin.Media;
using Plugin.Media.Abstractions;

namespace VisitorUserApp.PageModel.Auth
{
    public class EditProfilePageModel : BasePageModel
    {
        #region ICommand
        ICommand _updateProfileCommand;
        public ICommand UpdateProfileCommand
        {
            get
            {
                return _updateProfileCommand;
            }

            set
            {
                if (Equals(_updateProfileCommand, value))
                {
                    return;
                }

                _updateProfileCommand = value;
                RaisePropertyChanged(nameof(UpdateProfileCommand));
            }
        }

        ICommand _openCameraCommand;
        public ICommand OpenCameraCommand
        {
            get
            {
                return _openCameraCommand;
            }

            set
            {
                if (Equals(_openCameraCommand, value))
                {
                    return;
                }

                _openCameraCommand = value;
                RaisePropertyChanged(nameof(OpenCameraCommand));
            }
        }

        ICommand _goToChangePasswordCommand;
        public ICommand GoToChangePasswordCommand
        {
            get
            {
                return _goToChangePasswordCommand;
            }

            set
            {
                if (Equals(_goToChangePasswordCommand, value))
                {
                    return;
                }

                _goToChangePasswordCommand = value;
                RaisePropertyChanged(nameof(GoToChangePasswordCommand));
            }
        }
        #endregion

        #region User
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
        #endregion

        #region Variable
        /// <summary>
        /// These are edited copies of User fields; UpdateProfileAsync sends them, not User's own
        /// values.
        /// </summary>
        string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Ordinal comparison, so only an actual change raises PropertyChanged.
                if (string.Equals(_name, value, StringComparison.Ordinal))
                {
                    return;
                }

                _name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        string _mobileNumber;
        public string MobileNumber
        {
            get
            {
                return _mobileNumber;
            }
            set
            {
                if (string.Equals(_mobileNumber, value, StringComparison.Ordinal))
                {
                    return;
                }

                _mobileNumber = value;
                RaisePropertyChanged(nameof(MobileNumber));
            }
        }

        string _icPassport;
        public string IcPassport
        {
            get
            {
                return _icPassport;
            }
            set
            {
                if (string.Equals(_icPassport, value, StringComparison.Ordinal))
                {
                    return;
                }

                _icPassport = value;
                RaisePropertyChanged(nameof(IcPassport));
            }
        }

        string _profileImageUrl;
        public string ProfileImageUrl
        {
            get
            {
                return _profileImageUrl;
            }
            set
            {
                if (string.Equals(_profileImageUrl, value, StringComparison.Ordinal))
                {
                    return;
                }

                _profileImageUrl = value;
                RaisePropertyChanged(nameof(ProfileImageUrl));
            }
        }
        #endregion

        readonly IUserService _userService;
        public EditProfilePageModel(IUserService userService)
        {
            _userService = userService;

            UpdateProfileCommand = new Command(async () => { await UpdateProfileAsync(); });
            OpenCameraCommand = new Command(async () => { await OpenCameraAsync(); });
            GoToChangePasswordCommand = new Command(async () => { await GoToChangePasswordAsync(); });
        }

        async Task GoToChangePasswordAsync()
        {
            if (PressEnabled == false) return;
            PressEnabled = false;

            await CoreMethods.PushPageModel<ChangePasswordPageModel>(true);

            PressEnabled = true;
        }

        async Task OpenCameraAsync()
        {
            if (PressEnabled == false) return;
            PressEnabled = false;

            // Initialize must run before IsCameraAvailable and IsTakePhotoSupported are read.
            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await CurrentPage.DisplayAlert("No Camera", ":( No camera available.", AppResources.OK);
                // This early return resets PressEnabled itself, because the reset at the end is
                // skipped.
                PressEnabled = true;
                return;
            }

            // The loading dialog stays while the camera is open, and SetSelfieImage hides it once
            // a photo is taken.
            using (var dialog = UserDialogs.Instance.Loading(AppResources.PleaseWait))
            {
                await SetSelfieImage();

                UserDialogs.Instance.HideLoading();
            }
            PressEnabled = true;
        }

        /// <summary>
        /// Null until a photo is taken; UpdateProfileAsync only sends a FacePhoto when it is set.
        /// </summary>
        private MediaFile _facePhotoMedia = null;
        async Task SetSelfieImage()
        {
            var page = CurrentPage as EditProfilePage;
            if (page == null) return;

            var mediaOptions = new StoreCameraMediaOptions()
            {
                DefaultCamera = CameraDevice.Front,
                AllowCropping = false,
                RotateImage = false
            };

            // A cancelled capture gives null, which keeps the earlier photo and its preview.
            _facePhotoMedia = await CrossMedia.Current.TakePhotoAsync(mediaOptions) ?? _facePhotoMedia;

            if (_facePhotoMedia != null)
            {
                UserDialogs.Instance.HideLoading();
                // The preview goes straight to the page's image control, and the FromStream
                // factory reopens the media file each time the image loads.
                page._profileImage.Source = ImageSource.FromStream(() => { return _facePhotoMedia.GetStream(); });
            }
        }

        async Task UpdateProfileAsync()
        {
            // The dialog opens before the PressEnabled check, and on that early return the using
            // block still disposes it.
            using (var dialog = UserDialogs.Instance.Loading(AppResources.Loading))
            {
                if (PressEnabled == false) return;
                PressEnabled = false;

                // Only these fields and an optional photo are sent. The username comes from
                // User.Email, which this page does not edit.
                var userDto = new UserDTO
                {
                    FirstName = Name,
                    Phone = MobileNumber,
                    Username = User.Email,
                    IcPassport = IcPassport,
                };
                if (_facePhotoMedia != null)
                {
                    userDto.FacePhoto = _facePhotoMedia.GetStream();
                }

                // On success the alert is awaited before the page is popped, so the message shows
                // over this page; on failure the user stays here and can try again.
                if (await _userService.UpdateUserProfileAsync(userDto))
                {
                    await CurrentPage.DisplayAlert("", "Profile updated successfully", AppResources.OK);
                    await CoreMethods.PopPageModel(false, true);
                }
                else
                {
                    await CurrentPage.DisplayAlert("Alert", "Fail to update profile", AppResources.OK);
                }

                UserDialogs.Instance.HideLoading();
                PressEnabled = true;
            }
        }

        #region Method
        public override void Init(object initData)
        {
            base.Init(initData);

            // Any other init data leaves User empty and the edit fields null.
            if (initData != null && initData is UserViewModel)
            {
                User = initData as UserViewModel;

                // IdentityNumber feeds IcPassport and FirstName feeds Name. ProfileImageUrl only
                // holds the current image address and is not sent on update.
                MobileNumber = User.MobileNumber;
                IcPassport = User.IdentityNumber;
                Name = User.FirstName;
                ProfileImageUrl = User.ProfileImageUrl;
            }
        }
        #endregion
    }
}
