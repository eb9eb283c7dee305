/*
 * Wraps payment calls against the backend and one outside payment-request endpoint. Backend calls
 * use the bearer-token client from the injected factory, and the user sub from the token store is
 * added where the backend needs to know the user. None of these methods catch exceptions, so
 * request and deserialization failures reach the caller. Non-success responses either show the raw
 * response body in an alert or quietly fall back to false, an empty list or an empty string,
 * depending on the method.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using VisitorUserApp.Abstractions;
using VisitorUserApp.Abstractions.Core;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.DTO;
using VisitorUserApp.DTO.Paytabs;
using VisitorUserApp.DTO.Payment;
using VisitorUserApp.Resources.Language;
using Newtonsoft.Json;
using Xamarin.Forms;
using Microsoft.AppCenter.Crashes;
using VisitorUserApp.ViewModel.Notice;
using VisitorUserApp.DTO.Auth;

namespace VisitorUserApp.Services
{
    public class PaymentService : IPaymentService
    {
        private readonly IConnectivityCheckService _connectivityCheckService;
        private readonly IHttpClientFactory _httpClientFactory;
        private readonly ISecurityTokenDataStore _securityTokenDataStore;
        public PaymentService(IConnectivityCheckService connectivityCheckService, IHttpClientFactory httpClientFactory, ISecurityTokenDataStore securityTokenDataStore)
        {
            _connectivityCheckService = connectivityCheckService;
            _httpClientFactory = httpClientFactory;
            _securityTokenDataStore = securityTokenDataStore;
        }

        /// <summary>
        /// Returns false when the host is unreachable or the status is non-success. A success body
        /// must be a JSON boolean.
        /// </summary>
        public async Task<bool> CheckPaytabPaymentIsPaid(int appointmentId)
        {
            if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
            {
                Utils.ShowNetworkError();
                return false;
            }
            var httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
            var response = await httpClient.GetAsync($"api/v1/payment/GetPaytabsPaymentStatus?appointmentId={appointmentId}");
            var body = await response.Content.ReadAsStringAsync();
            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<bool>(body);
            }
            else
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", body, "OK");
            }
            return false;
        }

        /// <summary>
        /// Returns an empty list when the host is unreachable or the status is non-success. The
        /// result list is only a fallback and is never filled.
        /// </summary>
        public async Task<List<CompanyPaymentMethodDTO>> GetCompanyPaymentMethodList()
        {
            if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
            {
                Utils.ShowNetworkError();
                return new List<CompanyPaymentMethodDTO>();
            }
            List<CompanyPaymentMethodDTO> result = new List<CompanyPaymentMethodDTO>();
            var httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
            // The company id is sent as a string here, taken from Utils rather than Constants, and
            // is paired with the signed-in user's sub.
            var dto = new UserSubDTO
            {
                CompanyId = Utils.GetCompanyId().ToString(),
                Sub = await _securityTokenDataStore.GetUserSubAsync()
            };
            var content = new StringContent(JsonConvert.SerializeObject(dto), Encoding.UTF8, System.Net.Mime.MediaTypeNames.Application.Json);
            var response = await httpClient.PostAsync("api/v1/payment/GetCompanyPaymentMethod", content);
            var body = await response.Content.ReadAsStringAsync();
            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<List<CompanyPaymentMethodDTO>>(body);
            }
            else
            {
                return result;
            }
        }

        /// <summary>
        /// The network error is shown, but the request is still attempted afterwards. On a
        /// non-success status the caller gets an empty string instead of a URL.
        /// </summary>
        public async Task<string> GetPaytabWebviewUrl(PaytabPaymentRequestDTO dto, string authKey, string payRequestUrl)
        {
            if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
            {
                Utils.ShowNetworkError();
            }
            // A fresh client is built for each call with the caller's base URL. That base needs a
            // trailing slash, otherwise the relative "payment/request" path replaces its last
            // segment.
            var basicHttpClientFactory = new System.Net.Http.HttpClient();
            basicHttpClientFactory.BaseAddress = new System.Uri(payRequestUrl);
            // The auth key is sent as the whole authorization header value, with no scheme prefix
            // added.
            basicHttpClientFactory.DefaultRequestHeaders.Add("authorization", authKey);




            var content = new StringContent(JsonConvert.SerializeObject(dto), Encoding.UTF8, System.Net.Mime.MediaTypeNames.Application.Json);
            var response = await basicHttpClientFactory.PostAsync($"payment/request", content);
            var body = await response.Content.ReadAsStringAsync();
            if (response.IsSuccessStatusCode)
            {
                var res = JsonConvert.DeserializeObject<PaytabPaymentResponseDTO>(body);
                return res.redirect_url;
            }
            return string.Empty;
        }

        /// <summary>
        /// The network error is shown but the update is still sent. A non-success response shows
        /// the raw response body in an alert.
        /// </summary>
        public async Task UpdateAppointmentPaymentStatus(UpdateAppointmentPaymentDTO dto)
        {
            if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
            {
                Utils.ShowNetworkError();
            }
            var httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
            // This writes the user sub onto the caller's dto, so the caller sees the change, and
            // it is done before serializing so the sub is included in the JSON.
            dto.AppSub = await _securityTokenDataStore.GetUserSubAsync();
            var content = new StringContent(JsonConvert.SerializeObject(dto), Encoding.UTF8, System.Net.Mime.MediaTypeNames.Application.Json);
            var response = await httpClient.PostAsync("api/v1/payment/UpdateAppointmentPaymentStatus", content);
            var body = await response.Content.ReadAsStringAsync();
            if (!response.IsSuccessStatusCode)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", body, "OK");
            }
        }
    }
}
