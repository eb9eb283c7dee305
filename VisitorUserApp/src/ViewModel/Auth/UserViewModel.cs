/*
 * Holds the user's fields for the login, register and profile forms. Most setters store the value
 * and then raise PropertyChanged, using the property's own name. Setting FirstName or LastName
 * also raises it for FullName, which is computed from both and has no field of its own.
 * IdentityNumber, Location and FacePhotoMedia are plain auto-properties that raise nothing, so a
 * bound control does not see a later change to them.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Plugin.Media.Abstractions;

namespace VisitorUserApp.ViewModel.Auth
{
    /// <summary>
    /// The user as the login, register and profile forms edit and show it. Properties the forms
    /// bind raise PropertyChanged, because page models fill them after the form is shown.
    /// </summary>
    public class UserViewModel : INotifyPropertyChanged
    {
        private string _firstName;
        private string _lastName;
        private string _email;
        private string _mobileNumber;
        private string _password;
        private string _profileImageUrl;
        private string _referralCode;
        /// <summary>
        /// Null means no date of birth has been set.
        /// </summary>
        private DateTime? _dob;

        public string FirstName
        {
            get => _firstName;
            set
            {
                _firstName = value;
                OnPropertyChanged();
                // FullName has no setter, so its change has to be announced here, or a bound
                // full-name label would keep showing the old name.
                OnPropertyChanged(nameof(FullName));
            }
        }
        public string LastName
        {
            get => _lastName;
            set
            {
                _lastName = value;
                OnPropertyChanged();
                // String concatenation treats a null part as empty. With FirstName "Ann" and
                // LastName still null, FullName reads "Ann " with a trailing space.
                OnPropertyChanged(nameof(FullName));
            }
        }
        /// <summary>
        /// First and last name with a space between.
        /// </summary>
        public string FullName => FirstName + " " + LastName;
        public string Email
        {
            get => _email;
            set
            {
                _email = value;
                OnPropertyChanged();
            }
        }
        public string MobileNumber
        {
            get => _mobileNumber;
            set
            {
                _mobileNumber = value;
                OnPropertyChanged();
            }
        }
        public string Password
        {
            get => _password;
            set
            {
                _password = value;
                OnPropertyChanged();
            }
        }
        public string IdentityNumber { get; set; }
        public string Location { get; set; }
        public string ProfileImageUrl
        {
            get => _profileImageUrl;
            set
            {
                _profileImageUrl = value;
                OnPropertyChanged();
            }
        }
        public string ReferralCode
        {
            get => _referralCode;
            set
            {
                _referralCode = value;
                OnPropertyChanged();
            }
        }
        public DateTime? DOB
        {
            get => _dob;
            set
            {
                _dob = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Face photo picked or taken for registration; null until one is chosen.
        /// </summary>
        public MediaFile FacePhotoMedia { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills propertyName with the calling property's name, so the setters
        /// call this with no argument. When nothing has subscribed, the event is null and nothing
        /// is raised.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
