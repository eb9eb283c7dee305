using System.Collections.Generic;
using System.Threading.Tasks;
using VisitorUserApp.DTO.Auth;
using VisitorUserApp.ViewModel.Auth;

namespace VisitorUserApp.Abstractions.Auth
{
    /// <summary>
    /// Account, login, password, notifications, addresses and account deletion.
    /// </summary>
    public interface IUserService
    {
        Task<UserDTO> GetUserInfoAsync();

        Task<bool> UpdateUserProfileAsync(UserDTO dto);

        Task<bool> RegisterNewAsync(UserDTO dto);

        /// <summary>
        /// Login returns an auth DTO rather than a bool, holding the result of a sign-in.
        /// </summary>
        Task<AuthUserDTO> UserLoginAsync(UserDTO dto);

        Task<bool> ChangePassword(ChangePasswordDTO dto);

        /// <summary>
        /// A password reset hands back a temporary password object to the caller.
        /// </summary>
        Task<TemporaryPassword> ResetPassword(ResetPasswordDTO dto);

        /// <summary>
        /// Get app users (visitor) notification when logged in as visitor
        /// </summary>
        Task<List<NotificationDTO>> GetNotifications();

        /// <summary>
        /// Get notification by application user id (staff side)
        /// </summary>
        Task<List<NotificationDTO>> GetNotificationsByApplicationUser();

        /// <summary>
        /// Get web is selfie taken info
        /// </summary>
        Task<bool> IsSelfiePhotoTaken();

        /// <summary>
        /// Checks whether an email is valid or taken before registration.
        /// </summary>
        Task<UsernameEmailValidDTO> CheckIsEmailValid(string email);

        Task<List<UserAddressDTO>> GetUserDeliveryAddress();
        Task AddUserDeliveryAddress(UserAddressDTO dto);

        Task EditDeliveryAddress(UserAddressDTO dto);

        Task RemoveDeliveryAddress(int addressId);

        Task<List<StateDTO>> GetStateCity();
        /// <summary>
        /// Deletes the signed-in user's account.
        /// </summary>
        Task<bool> DeleteAccount();
    }
}
