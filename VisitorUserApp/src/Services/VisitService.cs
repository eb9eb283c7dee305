/*
 * Visit calls go through two helpers: PostForResultAsync for actions that answer with a bare JSON
 * bool, and ReadAsync for calls that return a JSON body to deserialize into T. Both run the same
 * sequence: reachability check, authorised client, send, then deserialize only on a success
 * status. A non-success status falls through to false or default with no alert, while a thrown
 * exception shows its message in an alert and is reported to App Center. The list methods turn a
 * null result into an empty list, so their callers never receive null.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using VisitorUserApp.Abstractions;
using VisitorUserApp.Abstractions.Core;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.DTO.Auth;
using VisitorUserApp.DTO.Booking;
using Xamarin.Forms;

namespace VisitorUserApp.Services
{
    /// <summary>
    /// Client for the visit endpoints (api/v1/visit). Each call checks reachability first; offline,
    /// it shows the network error and returns false, null or an empty list. The user's sub and the
    /// company id are filled in where the caller left them empty. A request, update, cancellation
    /// or decline the server confirms sends "RefreshHomeData" with this service as the sender.
    /// </summary>
    public class VisitService : IVisitService
    {
        private readonly IConnectivityCheckService _connectivityCheckService;
        private readonly IHttpClientFactory _httpClientFactory;
        private readonly ISecurityTokenDataStore _securityTokenDataStore;

        public VisitService(IConnectivityCheckService connectivityCheckService, IHttpClientFactory httpClientFactory, ISecurityTokenDataStore securityTokenDataStore)
        {
            _connectivityCheckService = connectivityCheckService;
            _httpClientFactory = httpClientFactory;
            _securityTokenDataStore = securityTokenDataStore;
        }

        private StringContent BuildContent(object item)
        {
            return new StringContent(JsonConvert.SerializeObject(item), Encoding.UTF8, "application/json");
        }

        /// <summary>
        /// The sub is read from the store before the request is sent, so this runs even when the
        /// later reachability check fails.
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
        /// Posts the content and reads a bare bool; true sends the home refresh.
        /// </summary>
        private async Task<bool> PostForResultAsync(string path, HttpContent content)
        {
            try
            {
                // The check opens a TCP connection to the ApiBaseUrl host with a five second
                // timeout, so an offline device or a down server waits up to that long before the
                // error shows.
                if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
                {
                    // ShowNetworkError queues the alert on the main thread and is not awaited, so
                    // false returns before the user sees it.
                    Utils.ShowNetworkError();
                    return false;
                }

                var httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
                var response = await httpClient.PostAsync(path, content);
                if (response.IsSuccessStatusCode)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    // Only the body decides the result; a success status whose body reads false
                    // returns false and sends no refresh.
                    var result = JsonConvert.DeserializeObject<bool>(responseString);
                    if (result)
                    {
                        // MessagingCenter matches on the sender type, so a subscriber must
                        // subscribe with VisitService as the sender to receive this message.
                        MessagingCenter.Send(this, "RefreshHomeData");
                    }
                    return result;
                }
            }
            catch (Exception ex)
            {
                // The alert is awaited before the error is tracked, so the returned task finishes
                // only after the user dismisses it.
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", ex.Message, "Ok");
                Crashes.TrackError(ex);
            }
            return false;
        }

        /// <summary>
        /// Default (null) when offline, on a non-success status or after an alert.
        /// </summary>
        private async Task<T> ReadAsync<T>(Func<HttpClient, Task<HttpResponseMessage>> send)
        {
            try
            {
                if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
                {
                    Utils.ShowNetworkError();
                    return default;
                }

                var httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
                // The delegate builds the request only here, after the reachability check, so no
                // request content is made when the server cannot be reached.
                var response = await send(httpClient);
                if (response.IsSuccessStatusCode)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<T>(responseString);
                }
            }
            catch (Exception ex)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", ex.Message, "Ok");
                Crashes.TrackError(ex);
            }
            return default;
        }

        public async Task<bool> RequestNewVisit(AddVisitorDTO dto)
        {
            return await PostForResultAsync("api/v1/visit/RequestNewVisit", BuildContent(dto));
        }

        public async Task<bool> CancelBooking(VisitCancelDTO dto)
        {
            // These steps mutate the caller's DTO; values the caller already set are kept, and
            // only null or empty ones are replaced.
            if (string.IsNullOrEmpty(dto.UserSub))
            {
                dto.UserSub = await _securityTokenDataStore.GetUserSubAsync();
            }
            if (string.IsNullOrEmpty(dto.CompanyId))
            {
                dto.CompanyId = Utils.GetCompanyId().ToString();
            }
            return await PostForResultAsync("api/v1/visit/CancelVisit", BuildContent(dto));
        }

        public async Task<bool> UpdateVisit(EditVisitDTO dto)
        {
            return await PostForResultAsync("api/v1/visit/UpdateVisit", BuildContent(dto));
        }

        public async Task<VisitAppointmentDTO> GetVisitDetails(int visitId)
        {
            // The id goes into the query string, so this is a GET with no body.
            return await ReadAsync<VisitAppointmentDTO>(client => client.GetAsync($"api/v1/visit/GetVisitDetails?visitId={visitId}"));
        }

        public async Task<VisitAppointmentDTO> GetAppointmentDetailById(string id)
        {
            var dto = new AppointmentDetailRequestDTO
            {
                UserSub = await _securityTokenDataStore.GetUserSubAsync(),
                AppointmentId = id
            };
            // BuildContent runs inside the delegate, so the body is serialized only when ReadAsync
            // sends the request.
            return await ReadAsync<VisitAppointmentDTO>(client => client.PostAsync("api/v1/visit/GetAppointmentDetailById", BuildContent(dto)));
        }

        public async Task<List<VisitAppointmentDTO>> GetRequestVisitByStaff()
        {
            var dto = await BuildUserSubAsync();
            // The ?? also covers a server answering with JSON null, which deserializes to null
            // just like a failed call.
            return await ReadAsync<List<VisitAppointmentDTO>>(client => client.PostAsync("api/v1/visit/GetRequestVisitByStaff", BuildContent(dto))) ?? new List<VisitAppointmentDTO>();
        }

        public async Task<List<VisitAppointmentDTO>> GetApprovedVisitByStaff()
        {
            var dto = await BuildUserSubAsync();
            return await ReadAsync<List<VisitAppointmentDTO>>(client => client.PostAsync("api/v1/visit/GetApprovedVisitByStaff", BuildContent(dto))) ?? new List<VisitAppointmentDTO>();
        }

        /// <summary>
        /// Multipart form data: the face and document photos as file parts, the visitor and visit
        /// records as JSON text fields, and the plain ids as text fields.
        /// </summary>
        public async Task<bool> AddVisitor(AddVisitorDTO dto)
        {
            if (string.IsNullOrEmpty(dto.UserSub))
            {
                dto.UserSub = await _securityTokenDataStore.GetUserSubAsync();
            }
            if (string.IsNullOrEmpty(dto.CompanyId))
            {
                dto.CompanyId = Utils.GetCompanyId().ToString();
            }

            var content = new MultipartFormDataContent();
            // Each photo part is added only when its stream is set; the server gets no FacePhoto
            // or DocumentPhoto field otherwise. StreamContent reads the stream when the request is
            // sent, so it must stay open until then.
            if (dto.FacePhoto != null)
            {
                var face = new StreamContent(dto.FacePhoto);
                face.Headers.ContentType = new MediaTypeHeaderValue("image/jpeg");
                content.Add(face, nameof(AddVisitorDTO.FacePhoto), "FacePhoto.jpg");
            }
            if (dto.DocumentPhoto != null)
            {
                var document = new StreamContent(dto.DocumentPhoto);
                document.Headers.ContentType = new MediaTypeHeaderValue("image/jpeg");
                content.Add(document, nameof(AddVisitorDTO.DocumentPhoto), "DocumentPhoto.jpg");
            }
            // Visitor and Visit travel as JSON text inside form fields; a null object is sent as
            // the text "null".
            content.Add(new StringContent(JsonConvert.SerializeObject(dto.Visitor)), nameof(AddVisitorDTO.Visitor));
            content.Add(new StringContent(JsonConvert.SerializeObject(dto.Visit)), nameof(AddVisitorDTO.Visit));
            // The stored sub may still be null when nobody is signed in, so it falls back to an
            // empty field.
            content.Add(new StringContent(dto.UserSub ?? string.Empty), nameof(AddVisitorDTO.UserSub));
            content.Add(new StringContent(dto.VisitId.ToString()), nameof(AddVisitorDTO.VisitId));
            // CompanyId needs no fallback because the step above has already filled it whenever it
            // was null or empty.
            content.Add(new StringContent(dto.CompanyId), nameof(AddVisitorDTO.CompanyId));
            content.Add(new StringContent(dto.StaffId ?? string.Empty), nameof(AddVisitorDTO.StaffId));
            return await PostForResultAsync("api/v1/visit/AddVisitor", content);
        }

        public async Task<List<AreaDTO>> GetHostAreas()
        {
            var dto = await BuildUserSubAsync();
            return await ReadAsync<List<AreaDTO>>(client => client.PostAsync("api/v1/visit/GetHostAreas", BuildContent(dto))) ?? new List<AreaDTO>();
        }

        /// <summary>
        /// Never null, since the callers turn it into an action sheet at once.
        /// </summary>
        public async Task<List<string>> GetVisitReasons()
        {
            // The company id comes from the theme and is sent as a query value, so this call
            // carries no user sub.
            return await ReadAsync<List<string>>(client => client.GetAsync($"api/v1/visit/GetVisitReasons?companyId={Utils.GetCompanyId()}")) ?? new List<string>();
        }

        public async Task<bool> HostDeclineRequest(DeclineVisitDTO dto)
        {
            // Only the host's sub is filled in; the other fields of the decline are sent exactly
            // as the caller set them.
            if (string.IsNullOrEmpty(dto.HostSub))
            {
                dto.HostSub = await _securityTokenDataStore.GetUserSubAsync();
            }
            return await PostForResultAsync("api/v1/visit/HostDeclineRequest", BuildContent(dto));
        }
    }
}
