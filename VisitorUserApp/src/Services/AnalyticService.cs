/*
 * Sends usage analytics to a remote API: how long an announcement or product was viewed, and where
 * the app was opened. All three methods follow the same path. They check that the HTTPS remote is
 * reachable, showing a network error and returning if not. Then they take an authorized client
 * from the factory, build a DTO stamped with the user's sub from the token store, serialize it to
 * JSON and POST it to a relative endpoint. Any exception along that path is caught and discarded,
 * so callers get a completed task whether or not the post succeeded.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using VisitorUserApp.Abstractions;
using VisitorUserApp.Abstractions.Core;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.DTO.Analytics;
using VisitorUserApp.DTO.Promotion;
using Xamarin.Essentials;
using Device = Xamarin.Forms.Device;

namespace VisitorUserApp.Services {

    public class AnalyticService : IAnalyticService {

        /// <summary>
        /// Consulted first in every method, so no request is built while the remote is unreachable.
        /// </summary>
        private readonly IConnectivityCheckService _connectivityCheckService;
        private readonly IHttpClientFactory _httpClientFactory;
        private readonly ISecurityTokenDataStore _securityTokenDataStore;

        public AnalyticService(IConnectivityCheckService connectivityCheckService, IHttpClientFactory httpClientFactory, ISecurityTokenDataStore securityTokenDataStore) {
            _connectivityCheckService = connectivityCheckService;
            _httpClientFactory = httpClientFactory;
            _securityTokenDataStore = securityTokenDataStore;
        }

        /// <summary>
        /// second is passed through unchanged as Duration, with no unit conversion or range check,
        /// so zero or negative values are posted as given.
        /// </summary>
        public async Task LogAnnouncementViewDuration(long second, int announcementId) {
            try {
                if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync()) {
                    Utils.ShowNetworkError();
                    return;
                }

                // The paths posted below are relative, so they depend on this client having a base
                // address; without one PostAsync throws and the catch absorbs it.
                HttpClient httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
                AnnouncementPerformanceDTO dto = new AnnouncementPerformanceDTO() {
                    AppSub = await _securityTokenDataStore.GetUserSubAsync(),
                    AnnouncementId = announcementId,
                    Duration = second
                };
                var content = new StringContent(JsonConvert.SerializeObject(dto), Encoding.UTF8, "application/json");
                // The response is not read, so a non-success status code ends the method just like
                // a success.
                await httpClient.PostAsync("api/v1/performance/LogAnnouncementViewDuration", content);
            }
            catch (Exception) {
            }
        }

        public async Task LogOpenAppLocation(double lat, double lng) {
            try {
                if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync()) {
                    Utils.ShowNetworkError();
                    return;
                }

                HttpClient httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
                // Unlike the two view logs, this payload also carries the company id from Utils
                // and goes to the promotion route instead of performance.
                CurrentLocationDTO dto = new CurrentLocationDTO() {
                    AppSub = await _securityTokenDataStore.GetUserSubAsync(),
                    CompanyId = Utils.GetCompanyId(),
                    Latitude = lat,
                    Longitude = lng
                };
                var content = new StringContent(JsonConvert.SerializeObject(dto), Encoding.UTF8, "application/json");
                await httpClient.PostAsync("api/v1/promotion/PostOpenAppLocation", content);
            }
            catch (Exception) {
            }
        }

        /// <summary>
        /// Same flow as LogAnnouncementViewDuration, with productId in place of the announcement
        /// id.
        /// </summary>
        public async Task LogProductViewDuration(long second, int productId) {
            try {
                if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync()) {
                    Utils.ShowNetworkError();
                    return;
                }

                HttpClient httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
                ProductPerformanceDTO dto = new ProductPerformanceDTO() {
                    AppSub = await _securityTokenDataStore.GetUserSubAsync(),
                    ProductId = productId,
                    Duration = second
                };
                var content = new StringContent(JsonConvert.SerializeObject(dto), Encoding.UTF8, "application/json");
                await httpClient.PostAsync("api/v1/performance/LogProductViewDuration", content);
            }
            catch (Exception) {
            }
        }
    }
}
