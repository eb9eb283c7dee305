/*
 * Wraps the user endpoints of a remote API. Each public method first checks that the HTTPS remote
 * is reachable, then takes a client from the injected factory, posts JSON or multipart form data,
 * and turns the response into a DTO, a bool or a list. Identity comes from the token store: most
 * calls read the stored sub, and some read the username. Only sign-in writes to the store, so it
 * must run before the calls that rely on those values. Caught exceptions are shown in an alert,
 * reported to App Center Crashes and replaced by the fallback result.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using VisitorUserApp.Abstractions.Auth;
using VisitorUserApp.Abstractions.Core;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.DTO.Auth;
using Xamarin.Forms;

namespace VisitorUserApp.Services.Auth
{
    /// <summary>
    /// Client for the user endpoints (api/v1/user). Each call checks reachability first; offline,
    /// it shows the network error and returns null, false or an empty list. The user is named by
    /// the stored sub in the body or query. Sign-in keeps the session in the token store itself,
    /// since no caller does.
    /// </summary>
    public class UserService : IUserService
    {
        /// <summary>
        /// Injected dependencies, set once in the constructor and never reassigned: the
        /// reachability probe, the source of HTTP clients, and the store that holds the signed-in
        /// session.
        /// </summary>
        private readonly IConnectivityCheckService _connectivityCheckService;
        private readonly IHttpClientFactory _httpClientFactory;
        private readonly ISecurityTokenDataStore _securityTokenDataStore;

        public UserService(IConnectivityCheckService connectivityCheckService, IHttpClientFactory httpClientFactory, ISecurityTokenDataStore securityTokenDataStore)
        {
            _connectivityCheckService = connectivityCheckService;
            _httpClientFactory = httpClientFactory;
            _securityTokenDataStore = securityTokenDataStore;
        }

        /// <summary>
        /// Serializes with Newtonsoft.Json default settings, so property names go out as declared
        /// in C# and null properties are written as JSON null. The body is UTF-8 with an
        /// application/json content type.
        /// </summary>
        private StringContent BuildContent(object item)
        {
            return new StringContent(JsonConvert.SerializeObject(item), Encoding.UTF8, "application/json");
        }

        /// <summary>
        /// Body for the endpoints that only need to know who is asking: the stored sub, sent as the
        /// store returns it, plus this app's company id converted to a string.
        /// </summary>
        private async Task<UserSubDTO> BuildUserSubAsync()
        {
            return new UserSubDTO
            {
                Sub = await _securityTokenDataStore.GetUserSubAsync(),
                CompanyId = Utils.GetCompanyId().ToString()
            };
        }

        /// <summary>
        /// The profile as form fields (unset text fields are left out) plus the photos as file
        /// parts named after their properties, read from the streams the callers hand over.
        /// </summary>
        private MultipartFormDataContent BuildUserFormContent(UserDTO dto, string sub)
        {
            var content = new MultipartFormDataContent();
            // Local helper that captures content. A null value adds no part at all, while an empty
            // string is still sent as an empty part.
            void AddField(string name, string value)
            {
                if (value != null)
                {
                    content.Add(new StringContent(value), name);
                }
            }

            // Registration passes null here, so no Sub part is sent; a profile update passes the
            // stored sub.
            AddField("Sub", sub);
            AddField(nameof(UserDTO.Username), dto.Username);
            AddField(nameof(UserDTO.Email), dto.Email);
            AddField(nameof(UserDTO.Password), dto.Password);
            AddField(nameof(UserDTO.FirstName), dto.FirstName);
            AddField(nameof(UserDTO.LastName), dto.LastName);
            AddField(nameof(UserDTO.IcPassport), dto.IcPassport);
            AddField(nameof(UserDTO.Phone), dto.Phone);
            AddField(nameof(UserDTO.Location), dto.Location);
            AddField(nameof(UserDTO.IntroducerCode), dto.IntroducerCode);
            // Never skipped, since ToString always yields a string. The invariant culture keeps
            // the digits independent of the device locale.
            AddField(nameof(UserDTO.CompanyId), dto.CompanyId.ToString(CultureInfo.InvariantCulture));
            // A null Birthday sends no part. Otherwise "o" gives the round-trip ISO 8601 form; for
            // example, a DateTime of 1 May 1990 at midnight with unspecified kind becomes
            // 1990-05-01T00:00:00.0000000.
            AddField(nameof(UserDTO.Birthday), dto.Birthday?.ToString("o", CultureInfo.InvariantCulture));
            // Photos are added last, and a null stream adds no part.
            AddFile(content, nameof(UserDTO.FacePhoto), dto.FacePhoto);
            AddFile(content, nameof(UserDTO.DocumentCardPhoto), dto.DocumentCardPhoto);
            return content;
        }

        /// <summary>
        /// Wraps the caller's stream without copying it. The stream is read from its current
        /// position when the request is sent, so it must stay open until PostAsync completes. The
        /// part is always labelled image/jpeg and named after the property, for example
        /// FacePhoto.jpg, whatever the stream holds.
        /// </summary>
        private void AddFile(MultipartFormDataContent content, string name, Stream stream)
        {
            if (stream != null)
            {
                var file = new StreamContent(stream);
                file.Headers.ContentType = new MediaTypeHeaderValue("image/jpeg");
                content.Add(file, name, name + ".jpg");
            }
        }

        /// <summary>
        /// Shows a modal alert with a single Ok button on Application.Current.MainPage, so a main
        /// page must be set. The task completes when the alert is dismissed.
        /// </summary>
        private async Task ShowAlertAsync(string message)
        {
            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", message, "Ok");
        }

        /// <summary>
        /// Null when the server does not answer, does not accept the credentials, or answers with
        /// no sub; the caller then shows its own login-failed alert. On success the session is
        /// stored: token, sub, user id, staff id, staff company id, referral code and username.
        /// </summary>
        public async Task<AuthUserDTO> UserLoginAsync(UserDTO dto)
        {
            try
            {
                if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
                {
                    Utils.ShowNetworkError();
                    return null;
                }

                var httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
                // The whole UserDTO is serialized as JSON, so any fields set beyond the
                // credentials go along too. A non-success status falls through to the final null
                // without an alert.
                var response = await httpClient.PostAsync("api/v1/user/Login", BuildContent(dto));
                if (response.IsSuccessStatusCode)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    var auth = JsonConvert.DeserializeObject<AuthUserDTO>(responseString);
                    // A body of "null", or one without a sub, counts as failure. Nothing is saved
                    // in that case, so an earlier session stays as it was.
                    if (auth == null || string.IsNullOrEmpty(auth.Sub))
                    {
                        return null;
                    }

                    // The seven values are saved one after another. If one save throws, the catch
                    // below shows the error and returns null even though the earlier saves have
                    // already run.
                    await _securityTokenDataStore.SaveSecurityTokenAsync(auth.Token);
                    await _securityTokenDataStore.SaveUserSubAsync(auth.Sub);
                    await _securityTokenDataStore.SaveUserIdAsync(auth.UserId);
                    await _securityTokenDataStore.SaveStaffIdAsync(auth.StaffId);
                    await _securityTokenDataStore.SaveStaffCompanyId(auth.CompanyId);
                    await _securityTokenDataStore.SaveRefCode(auth.RefCode);
                    // The username saved is the one the caller typed, not one from the response;
                    // with no username, the email is saved instead. ChangePassword and
                    // DeleteAccount later send this value to name the account.
                    await _securityTokenDataStore.SaveUsernameAsync(dto.Username ?? dto.Email);
                    return auth;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the connectivity check, the request, deserialization or the
                // store all land here.
                await ShowAlertAsync(ex.Message);
                Crashes.TrackError(ex);
            }
            return null;
        }

        /// <summary>
        /// Registers as multipart form data (fields and photos), then signs in with the same email
        /// and password, so a true result leaves a stored session. The caller shows nothing on
        /// false, so every failure is shown here.
        /// </summary>
        public async Task<bool> RegisterNewAsync(UserDTO dto)
        {
            try
            {
                if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
                {
                    Utils.ShowNetworkError();
                    return false;
                }

                var httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
                // No sub part is sent here, unlike in the profile update that shares this form
                // builder.
                var response = await httpClient.PostAsync("api/v1/user/Register", BuildUserFormContent(dto, null));
                // The body is read before the status is checked because a refusal's body becomes
                // the alert text.
                var responseString = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                {
                    // An empty refusal body falls back to a fixed message.
                    await ShowAlertAsync(string.IsNullOrEmpty(responseString) ? "Fail to register" : responseString);
                    return false;
                }
                // A success status alone is not enough; the body must also deserialize to true.
                // For example, a body of false gives the "Fail to register" alert, and text that
                // is not JSON throws into the catch.
                if (!JsonConvert.DeserializeObject<bool>(responseString))
                {
                    await ShowAlertAsync("Fail to register");
                    return false;
                }

                // Only the credentials and the company id are copied into a fresh DTO, so the
                // login body carries no profile fields or photos. If Username is null,
                // UserLoginAsync saves the email as the username.
                var auth = await UserLoginAsync(new UserDTO
                {
                    Username = dto.Username,
                    Email = dto.Email,
                    Password = dto.Password,
                    CompanyId = dto.CompanyId
                });
                // The account already exists on the server when false is returned here. A refusal
                // inside UserLoginAsync raises no alert of its own, so this one is shown; after an
                // exception there, both alerts appear.
                if (auth == null)
                {
                    await ShowAlertAsync("Registered, but fail to login");
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                await ShowAlertAsync(ex.Message);
                Crashes.TrackError(ex);
            }
            return false;
        }

        /// <summary>
        /// Null when offline or on failure. ProfileImageUrl comes back as a bare file name.
        /// </summary>
        public async Task<UserDTO> GetUserInfoAsync()
        {
            try
            {
                if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
                {
                    Utils.ShowNetworkError();
                    return null;
                }

                var httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
                // Identifies the user by the stored sub and the company id. A non-success status
                // gives null with no alert, and a JSON null body also gives null.
                var response = await httpClient.PostAsync("api/v1/user/GetUserInfo", BuildContent(await BuildUserSubAsync()));
                if (response.IsSuccessStatusCode)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<UserDTO>(responseString);
                }
            }
            catch (Exception ex)
            {
                await ShowAlertAsync(ex.Message);
                Crashes.TrackError(ex);
            }
            return null;
        }

        /// <summary>
        /// Sends the given fields and the optional new photo as multipart form data, with the
        /// stored sub. On true, "RefreshProfile" is sent with this service as the sender.
        /// </summary>
        public async Task<bool> UpdateUserProfileAsync(UserDTO dto)
        {
            try
            {
                if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
                {
                    Utils.ShowNetworkError();
                    return false;
                }

                var httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
                // The sub is read before the form is built, so it goes in as the Sub part.
                var sub = await _securityTokenDataStore.GetUserSubAsync();
                // Only non-null fields become parts, except CompanyId, which is always sent.
                // Callers can therefore send a partial DTO, and a null FacePhoto leaves the photo
                // part out.
                var response = await httpClient.PostAsync("api/v1/user/UpdateUserProfile", BuildUserFormContent(dto, sub));
                if (response.IsSuccessStatusCode)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    var result = JsonConvert.DeserializeObject<bool>(responseString);
                    if (result)
                    {
                        // Sent only on true. Subscribers must use this message name with
                        // UserService as the sender type to receive it.
                        MessagingCenter.Send(this, "RefreshProfile");
                    }
                    // A false body is passed through without an alert, as is a non-success status.
                    return result;
                }
            }
            catch (Exception ex)
            {
                await ShowAlertAsync(ex.Message);
                Crashes.TrackError(ex);
            }
            return false;
        }

        /// <summary>
        /// Sent with the stored sub and username, so the server knows whose password changes.
        /// </summary>
        public async Task<bool> ChangePassword(ChangePasswordDTO dto)
        {
            try
            {
                if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
                {
                    Utils.ShowNetworkError();
                    return false;
                }

                var httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
                // The anonymous type serializes to Sub, Username, OldPassword and NewPassword
                // properties. Username is the value saved at login, which is the email when no
                // username was given.
                var body = new
                {
                    Sub = await _securityTokenDataStore.GetUserSubAsync(),
                    Username = await _securityTokenDataStore.GetUsernameAsync(),
                    dto.OldPassword,
                    dto.NewPassword
                };
                var response = await httpClient.PostAsync("api/v1/user/ChangePassword", BuildContent(body));
                if (response.IsSuccessStatusCode)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    // A false from the server comes back as false with no alert, the same as a
                    // non-success status.
                    return JsonConvert.DeserializeObject<bool>(responseString);
                }
            }
            catch (Exception ex)
            {
                await ShowAlertAsync(ex.Message);
                Crashes.TrackError(ex);
            }
            return false;
        }

        public async Task<TemporaryPassword> ResetPassword(ResetPasswordDTO dto)
        {
            try
            {
                if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
                {
                    Utils.ShowNetworkError();
                    return null;
                }

                var httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
                // The DTO is sent as given, with no stored session value added.
                var response = await httpClient.PostAsync("api/v1/user/ResetPassword", BuildContent(dto));
                // Read before the status check so a refusal's body can be shown as the alert.
                var responseString = await response.Content.ReadAsStringAsync();
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<TemporaryPassword>(responseString);
                }
                // Reached only on a non-success status. The server's body is shown as it is, even
                // when empty, and null is returned.
                await ShowAlertAsync(responseString);
            }
            catch (Exception ex)
            {
                await ShowAlertAsync(ex.Message);
                Crashes.TrackError(ex);
            }
            return null;
        }

        /// <summary>
        /// Both notification calls share one helper and differ only in the path they post to.
        /// </summary>
        public async Task<List<NotificationDTO>> GetNotifications()
        {
            return await GetNotificationsAsync("api/v1/user/GetNotifications");
        }

        public async Task<List<NotificationDTO>> GetNotificationsByApplicationUser()
        {
            return await GetNotificationsAsync("api/v1/user/GetNotificationsByApplicationUser");
        }

        /// <summary>
        /// Never null: offline, a failure or a null body give an empty list. CreatedAt arrives in
        /// UTC and is shifted to device time.
        /// </summary>
        private async Task<List<NotificationDTO>> GetNotificationsAsync(string path)
        {
            try
            {
                if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
                {
                    Utils.ShowNetworkError();
                    return new List<NotificationDTO>();
                }

                var httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
                // Both paths are POSTs carrying the sub and company body rather than GETs.
                var response = await httpClient.PostAsync(path, BuildContent(await BuildUserSubAsync()));
                if (response.IsSuccessStatusCode)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    // The ?? covers a literal null body: "null" deserializes to null and becomes
                    // an empty list.
                    var result = JsonConvert.DeserializeObject<List<NotificationDTO>>(responseString) ?? new List<NotificationDTO>();
                    foreach (var item in result)
                    {
                        // Each item is changed in place. SpecifyKind forces the value to be read
                        // as UTC whatever kind it was parsed with, and ToLocalTime then shifts it;
                        // for example, 08:00 shows as 16:00 on a device at UTC+8.
                        item.CreatedAt = DateTime.SpecifyKind(item.CreatedAt, DateTimeKind.Utc).ToLocalTime();
                    }
                    return result;
                }
            }
            catch (Exception ex)
            {
                await ShowAlertAsync(ex.Message);
                Crashes.TrackError(ex);
            }
            return new List<NotificationDTO>();
        }

        public async Task<bool> IsSelfiePhotoTaken()
        {
            try
            {
                if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
                {
                    Utils.ShowNetworkError();
                    return false;
                }

                var sub = await _securityTokenDataStore.GetUserSubAsync();
                var httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
                // A GET with the sub in the query. A missing sub is sent as an empty value,
                // because Uri.EscapeDataString throws on null.
                var response = await httpClient.GetAsync("api/v1/user/IsSelfiePhotoTaken?sub=" + Uri.EscapeDataString(sub ?? string.Empty));
                if (response.IsSuccessStatusCode)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    // Any failure, including being offline, reads as false, so a false result does
                    // not show whether the photo check actually ran.
                    return JsonConvert.DeserializeObject<bool>(responseString);
                }
            }
            catch (Exception ex)
            {
                await ShowAlertAsync(ex.Message);
                Crashes.TrackError(ex);
            }
            return false;
        }

        /// <summary>
        /// Null when offline or on failure; the register page then leaves the email as typed.
        /// </summary>
        public async Task<UsernameEmailValidDTO> CheckIsEmailValid(string email)
        {
            try
            {
                if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
                {
                    Utils.ShowNetworkError();
                    return null;
                }

                var httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
                var response = await httpClient.GetAsync($"api/v1/user/CheckIsEmailValid?email={Uri.EscapeDataString(email)}&companyId={Utils.GetCompanyId()}");
                if (response.IsSuccessStatusCode)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<UsernameEmailValidDTO>(responseString);
                }
            }
            catch (Exception ex)
            {
                await ShowAlertAsync(ex.Message);
                Crashes.TrackError(ex);
            }
            return null;
        }

        /// <summary>
        /// Never null: offline, a failure or a null body give an empty list.
        /// </summary>
        public async Task<List<UserAddressDTO>> GetUserDeliveryAddress()
        {
            try
            {
                if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
                {
                    Utils.ShowNetworkError();
                    return new List<UserAddressDTO>();
                }

                var httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
                // Sends the same sub and company body as the info and notification calls.
                var response = await httpClient.PostAsync("api/v1/user/GetUserDeliveryAddress", BuildContent(await BuildUserSubAsync()));
                if (response.IsSuccessStatusCode)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<List<UserAddressDTO>>(responseString) ?? new List<UserAddressDTO>();
                }
            }
            catch (Exception ex)
            {
                await ShowAlertAsync(ex.Message);
                Crashes.TrackError(ex);
            }
            return new List<UserAddressDTO>();
        }

        public async Task AddUserDeliveryAddress(UserAddressDTO dto)
        {
            // The caller's DTO is changed in place to carry the stored sub. This read runs before
            // the reachability check in PostAddressAsync, so it happens even when offline.
            dto.AppSub = await _securityTokenDataStore.GetUserSubAsync();
            await PostAddressAsync("api/v1/user/AddUserDeliveryAddress", dto);
        }

        public async Task EditDeliveryAddress(UserAddressDTO dto)
        {
            // Stamps the DTO the same way as adding; only the path differs.
            dto.AppSub = await _securityTokenDataStore.GetUserSubAsync();
            await PostAddressAsync("api/v1/user/EditDeliveryAddress", dto);
        }

        public async Task RemoveDeliveryAddress(int addressId)
        {
            // Only the address id and the stored sub are sent, as an anonymous object with Id and
            // AppSub properties.
            var body = new
            {
                Id = addressId,
                AppSub = await _securityTokenDataStore.GetUserSubAsync()
            };
            await PostAddressAsync("api/v1/user/RemoveDeliveryAddress", body);
        }

        /// <summary>
        /// The callers ignore the result and leave the page, so a refused request is shown here
        /// with the server's message.
        /// </summary>
        private async Task PostAddressAsync(string path, object body)
        {
            try
            {
                if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
                {
                    Utils.ShowNetworkError();
                    return;
                }

                var httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
                // The response body is read only on failure. A success status ends the call with
                // nothing returned or shown.
                var response = await httpClient.PostAsync(path, BuildContent(body));
                if (!response.IsSuccessStatusCode)
                {
                    // The server's body is shown as the alert text.
                    await ShowAlertAsync(await response.Content.ReadAsStringAsync());
                }
            }
            catch (Exception ex)
            {
                await ShowAlertAsync(ex.Message);
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Never null: offline, a failure or a null body give an empty list.
        /// </summary>
        public async Task<List<StateDTO>> GetStateCity()
        {
            try
            {
                if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
                {
                    Utils.ShowNetworkError();
                    return new List<StateDTO>();
                }

                var httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
                // A plain GET with no sub or company id, so the list does not depend on the
                // signed-in user.
                var response = await httpClient.GetAsync("api/v1/user/GetStateCity");
                if (response.IsSuccessStatusCode)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<List<StateDTO>>(responseString) ?? new List<StateDTO>();
                }
            }
            catch (Exception ex)
            {
                await ShowAlertAsync(ex.Message);
                Crashes.TrackError(ex);
            }
            return new List<StateDTO>();
        }

        /// <summary>
        /// The account is named by the stored username within this company.
        /// </summary>
        public async Task<bool> DeleteAccount()
        {
            try
            {
                if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
                {
                    Utils.ShowNetworkError();
                    return false;
                }

                var httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
                // Names the account by the username saved at login (the email when no username was
                // given) and the app's company id, with no sub.
                var dto = new DeleteAccountDTO
                {
                    Username = await _securityTokenDataStore.GetUsernameAsync(),
                    CompanyProfileId = Utils.GetCompanyId()
                };
                var response = await httpClient.PostAsync("api/v1/user/DeleteAccount", BuildContent(dto));
                if (response.IsSuccessStatusCode)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    // This method leaves the stored session in the token store untouched, whatever
                    // the result.
                    return JsonConvert.DeserializeObject<bool>(responseString);
                }
            }
            catch (Exception ex)
            {
                await ShowAlertAsync(ex.Message);
                Crashes.TrackError(ex);
            }
            return false;
        }
    }
}
