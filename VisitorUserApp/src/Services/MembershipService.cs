/*
 * Sends the app's membership requests to the server and turns each reply into a value the screens
 * can use. Each method first checks that the remote host is reachable, then gets a client carrying
 * the bearer token. It builds a JSON body holding the stored user subject and, where needed,
 * Constants.CompanyId, posts it, and reads the body as a string before checking the status. The
 * three injected dependencies are only read, never changed, so calls need no set order. Methods
 * that take a dto write into the caller's object, and those writes remain after the call returns,
 * even when it fails.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using VisitorUserApp.Abstractions;
using VisitorUserApp.Abstractions.Core;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.DTO;
using VisitorUserApp.DTO.Membership;
using Xamarin.Forms;
using VisitorUserApp.DTO.Auth;

namespace VisitorUserApp.Services
{
    /// <summary>
    /// Membership calls catch every exception and return 0, false, null or an empty list. A server
    /// message is shown only when the failure body is non-empty.
    /// </summary>
    public class MembershipService : IMembershipService
    {
        /// <summary>
        /// These three fields are set once in the constructor and are only read afterwards. Every
        /// method uses them with no null check.
        /// </summary>
        private readonly IConnectivityCheckService _connectivityCheckService;
        private readonly IHttpClientFactory _httpClientFactory;
        private readonly ISecurityTokenDataStore _securityTokenDataStore;

        /// <summary>
        /// Dependencies are stored as given. A null one shows up only inside a call, where the
        /// catch turns it into that method's failure value.
        /// </summary>
        public MembershipService(IConnectivityCheckService connectivityCheckService, IHttpClientFactory httpClientFactory,
            ISecurityTokenDataStore securityTokenDataStore)
        {
            this._connectivityCheckService = connectivityCheckService;
            this._httpClientFactory = httpClientFactory;
            this._securityTokenDataStore = securityTokenDataStore;
        }

        /// <summary>
        /// The caller's dto is changed: AppSub is overwritten with the stored subject before it is
        /// sent.
        /// </summary>
        public async Task<int> AddNewSignUpTransaction(SignupMembershipDTO dto)
        {
            try
            {
                // The reachability check is inside the try, so an exception from it also ends in
                // the catch and returns 0 rather than reaching the caller.
                if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
                {
                    Utils.ShowNetworkError();
                    // Offline returns 0 right after the network error is shown. This is the same
                    // value as a server failure or an exception.
                    return 0;
                }

                var httpClient = this._httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();

                // The stored subject replaces whatever AppSub the caller set. It is written before
                // serializing, so the request always carries the stored value.
                dto.AppSub = await this._securityTokenDataStore.GetUserSubAsync();

                // The whole dto is serialized as it stands, so any other fields the caller filled
                // in are sent unchanged.
                var content = new StringContent(JsonConvert.SerializeObject(dto), Encoding.UTF8, "application/json");

                var response = await httpClient.PostAsync($"api/v1/membership/AddNewSignUpTransaction", content);

                var responseResult = await response.Content.ReadAsStringAsync();

                if (response.IsSuccessStatusCode)
                {
                    // On success the body must be a bare JSON integer. Anything else throws, and
                    // the catch returns 0.
                    return JsonConvert.DeserializeObject<int>(responseResult);
                }

                // A failure status with an empty body shows nothing and quietly returns 0. A
                // non-empty body is shown word for word.
                if (!string.IsNullOrEmpty(responseResult))
                {
                    // The alert is awaited, so the method returns only after the user dismisses
                    // it. If there is no current application or main page, the exception lands in
                    // the catch and 0 is returned.
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", responseResult, "Ok");
                }

                return 0;
            }
            catch (Exception)
            {
                // The exception is dropped without being tracked or shown, so callers only see 0.
                return 0;
            }
        }

        /// <summary>
        /// The caller's dto is changed: AppSub and CompanyProfileId are overwritten before sending.
        /// </summary>
        public async Task<bool> ClaimFreebie(ClaimFreebieDTO dto)
        {
            try
            {
                if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
                {
                    Utils.ShowNetworkError();
                    // False here means offline. Callers cannot tell it from a rejected claim or an
                    // exception.
                    return false;
                }

                var httpClient = this._httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();

                // Both writes go into the caller's object before the request is sent, and they
                // remain there even if the request fails.
                dto.AppSub = await this._securityTokenDataStore.GetUserSubAsync();
                // This uses Constants.CompanyId directly, where the loyalty calls use
                // Utils.GetCompanyId().
                dto.CompanyProfileId = Constants.CompanyId;

                var content = new StringContent(JsonConvert.SerializeObject(dto), Encoding.UTF8, "application/json");

                var response = await httpClient.PostAsync($"api/v1/membership/ClaimFreebie", content);

                var responseResult = await response.Content.ReadAsStringAsync();

                if (response.IsSuccessStatusCode)
                {
                    // Listeners subscribed to "RefreshBooking" with this service type as sender
                    // are told to reload. They only hear it after a successful claim.
                    MessagingCenter.Send(this, "RefreshBooking");
                    return true;
                }

                if (!string.IsNullOrEmpty(responseResult))
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", responseResult, "Ok");
                }

                // False is also returned for a failure status with an empty body, where no alert
                // has been shown.
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns null on every failure path, unlike the list methods. Callers must check for
        /// null.
        /// </summary>
        public async Task<MembershipDTO> GetAppMembership()
        {
            try
            {
                if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
                {
                    Utils.ShowNetworkError();
                    // Offline returns null, the same as a failure status or an exception.
                    return null;
                }

                var httpClient = this._httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();

                // The company id is sent as a string in the JSON body, built from
                // Constants.CompanyId rather than from Utils.GetCompanyId().
                var dto = new UserSubDTO
                {
                    Sub = await this._securityTokenDataStore.GetUserSubAsync(),
                    CompanyId = Constants.CompanyId.ToString()
                };

                var content = new StringContent(JsonConvert.SerializeObject(dto), Encoding.UTF8, "application/json");

                var response = await httpClient.PostAsync($"api/v1/membership/GetAppMembership", content);

                var responseResult = await response.Content.ReadAsStringAsync();

                if (response.IsSuccessStatusCode)
                {
                    // A body holding only the JSON literal null also yields null here, which looks
                    // the same as a failure.
                    return JsonConvert.DeserializeObject<MembershipDTO>(responseResult);
                }

                if (!string.IsNullOrEmpty(responseResult))
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", responseResult, "Ok");
                }

                // Null comes back after any alert, so callers should not show a second error
                // message for the same failure.
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// An empty list covers offline, failure and exception alike.
        /// </summary>
        public async Task<List<MembershipFreebieDTO>> GetFreebieProduct()
        {
            try
            {
                if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
                {
                    Utils.ShowNetworkError();
                    // Offline gives a new empty list, not null, so callers can loop over it
                    // without a check.
                    return new List<MembershipFreebieDTO>();
                }

                var httpClient = this._httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();

                var dto = new UserSubDTO
                {
                    Sub = await this._securityTokenDataStore.GetUserSubAsync(),
                    CompanyId = Constants.CompanyId.ToString()
                };

                var content = new StringContent(JsonConvert.SerializeObject(dto), Encoding.UTF8, "application/json");

                var response = await httpClient.PostAsync($"api/v1/membership/GetFreebieProduct", content);

                var responseResult = await response.Content.ReadAsStringAsync();

                if (response.IsSuccessStatusCode)
                {
                    // Unlike the failure paths, a success body of the JSON literal null
                    // deserializes to a null list rather than an empty one.
                    return JsonConvert.DeserializeObject<List<MembershipFreebieDTO>>(responseResult);
                }

                if (!string.IsNullOrEmpty(responseResult))
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", responseResult, "Ok");
                }

                // A new list is made on each failure path, so callers can add to it without
                // touching shared state.
                return new List<MembershipFreebieDTO>();
            }
            catch (Exception)
            {
                return new List<MembershipFreebieDTO>();
            }
        }

        /// <summary>
        /// A null account means no data was obtained. Any server message has already been shown to
        /// the user.
        /// </summary>
        public async Task<MembershipAccountDTO> GetMembershipAccount()
        {
            try
            {
                if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
                {
                    Utils.ShowNetworkError();
                    // Offline returns null, just as a failure status or an exception does.
                    return null;
                }

                var httpClient = this._httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();

                // The request body has the same shape as in GetAppMembership: the stored subject
                // plus Constants.CompanyId as a string.
                var dto = new UserSubDTO
                {
                    Sub = await this._securityTokenDataStore.GetUserSubAsync(),
                    CompanyId = Constants.CompanyId.ToString()
                };

                var content = new StringContent(JsonConvert.SerializeObject(dto), Encoding.UTF8, "application/json");

                var response = await httpClient.PostAsync($"api/v1/membership/GetMembershipAccount", content);

                var responseResult = await response.Content.ReadAsStringAsync();

                if (response.IsSuccessStatusCode)
                {
                    // The account is deserialized as it arrives, with no date or URL adjustment.
                    return JsonConvert.DeserializeObject<MembershipAccountDTO>(responseResult);
                }

                if (!string.IsNullOrEmpty(responseResult))
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", responseResult, "Ok");
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The dto's AppSub is set from the stored subject. The response must be a bare integer;
        /// otherwise the result is 0.
        /// </summary>
        public async Task<int> SignUpNewMember(SignupMembershipDTO dto)
        {
            try
            {
                if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
                {
                    Utils.ShowNetworkError();
                    return 0;
                }

                // AppSub is overwritten before the client is obtained. If reading the subject
                // throws, the catch returns 0 and no request is sent.
                dto.AppSub = await this._securityTokenDataStore.GetUserSubAsync();

                var httpClient = this._httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();

                // Apart from AppSub, the dto is sent as the caller built it; no company id is
                // added here.
                var content = new StringContent(JsonConvert.SerializeObject(dto), Encoding.UTF8, "application/json");

                var response = await httpClient.PostAsync($"api/v1/membership/ClaimFreebie", content);

                // Get the response
                var responseResult = await response.Content.ReadAsStringAsync();

                if (response.IsSuccessStatusCode)
                {
                    // The body must be a bare JSON integer. For example, a body of 42 returns 42,
                    // while a JSON object throws and the catch returns 0.
                    return JsonConvert.DeserializeObject<int>(responseResult);
                }

                // An alert appears only when the failure body has text, so an empty failure
                // returns 0 with no message.
                if (!string.IsNullOrEmpty(responseResult))
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", responseResult, "Ok");
                }

                return 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// The integer result comes from the server on success. Offline, failure and exceptions all
        /// return 0, so 0 cannot be a valid success value for callers.
        /// </summary>
        public async Task<int> UpdatePaymentStatus(UpdateMembershipPaymentDTO dto)
        {
            try
            {
                if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
                {
                    Utils.ShowNetworkError();
                    return 0;
                }

                // AppSub is filled in before the client is obtained. The order does not matter,
                // since neither step depends on the other.
                dto.AppSub = await this._securityTokenDataStore.GetUserSubAsync();

                // The client is created after AppSub is set, but neither step uses the other's
                // result.
                var httpClient = this._httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();

                var content = new StringContent(JsonConvert.SerializeObject(dto), Encoding.UTF8, "application/json");

                // Only AppSub is added to the caller's dto. All payment fields are sent as the
                // caller filled them in.
                var response = await httpClient.PostAsync($"api/v1/membership/UpdatePaymentSuccessCreateAcc", content);

                // Get the response
                var responseResult = await response.Content.ReadAsStringAsync();

                if (response.IsSuccessStatusCode)
                {
                    // Success needs a bare integer body. Anything else throws and the catch turns
                    // it into 0.
                    return JsonConvert.DeserializeObject<int>(responseResult);
                }

                if (!string.IsNullOrEmpty(responseResult))
                {
                    // This branch does not return. After the alert, control leaves the try and
                    // reaches the final return 0.
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", responseResult, "Ok");
                }
            }
            catch (Exception)
            {
                // Exceptions from the network, reading the subject or deserializing all end here
                // and give 0.
                return 0;
            }

            // Reached for any failure status, whether or not an alert was shown.
            return 0;
        }
    }
}
