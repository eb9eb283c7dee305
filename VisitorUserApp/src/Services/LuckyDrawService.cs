/*
 * Talks to the lucky-draw API for the current user and company: entry count, event prizes, the
 * user's lucky-draw vouchers and a wheel spin result. Every method first checks HTTPS reachability
 * and, if it fails, shows a network error and returns 0 or an empty list. Each request posts a
 * UserSubDTO holding the user sub and company id through the bearer-token client. Only the spin
 * result catches exceptions; the other methods let network and deserialization errors propagate to
 * the caller.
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
using VisitorUserApp.DTO.LuckyDraw;
using VisitorUserApp.DTO.Auth;

namespace VisitorUserApp.Services
{
    /// <summary>
    /// Keeps no state beyond the injected dependencies, so the methods can be called in any order.
    /// </summary>
    public class LuckyDrawService : ILuckyDrawService
    {
        private readonly IConnectivityCheckService _connectivityCheckService;
        private readonly IHttpClientFactory _httpClientFactory;
        private readonly ISecurityTokenDataStore _securityTokenDataStore;

        public LuckyDrawService(IConnectivityCheckService connectivityCheckService, IHttpClientFactory httpClientFactory,
            ISecurityTokenDataStore securityTokenDataStore)
        {
            _connectivityCheckService = connectivityCheckService;
            _httpClientFactory = httpClientFactory;
            _securityTokenDataStore = securityTokenDataStore;
        }

        /// <summary>
        /// Expects a bare integer body. Any failure gives 0, so callers cannot tell zero entries
        /// from a failed request.
        /// </summary>
        public async Task<int> GetLuckyDrawEntryCount()
        {
            if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
            {
                Utils.ShowNetworkError();
                return 0;
            }

            var httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();

            var dto = new UserSubDTO
            {
                Sub = await _securityTokenDataStore.GetUserSubAsync(),
                CompanyId = Utils.GetCompanyId().ToString()
            };

            var content = new StringContent(JsonConvert.SerializeObject(dto), Encoding.UTF8, "application/json");

            var response = await httpClient.PostAsync("api/v1/luckydraw/GetLuckyDrawEntryCount", content);

            // Get the response
            var responseResult = await response.Content.ReadAsStringAsync();

            int count = 0;

            if (response.IsSuccessStatusCode)
            {
                // TryParse sets count to 0 when parsing fails: a body of 3 gives 3, but a quoted
                // "3" or an empty body gives 0.
                int.TryParse(responseResult, out count);
            }

            return count;
        }

        /// <summary>
        /// Returns the prizes for the current draw with image paths turned into full URLs.
        /// </summary>
        public async Task<List<LuckyDrawProductDTO>> GetLuckyDrawEventPrizes()
        {
            if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
            {
                Utils.ShowNetworkError();
                return new List<LuckyDrawProductDTO>();
            }

            var httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();

            var dto = new UserSubDTO
            {
                Sub = await _securityTokenDataStore.GetUserSubAsync(),
                CompanyId = Utils.GetCompanyId().ToString()
            };

            var content = new StringContent(JsonConvert.SerializeObject(dto), Encoding.UTF8, "application/json");

            var response = await httpClient.PostAsync("api/v1/luckydraw/GetLuckyDrawDegreePrize", content);

            // Get the response
            var responseResult = await response.Content.ReadAsStringAsync();

            if (response.IsSuccessStatusCode)
            {
                var _result = JsonConvert.DeserializeObject<List<LuckyDrawProductDTO>>(responseResult);

                foreach (var item in _result)
                {
                    // Empty or null paths are left as they are, so the caller can still detect a
                    // missing image.
                    if (!string.IsNullOrEmpty(item.ImageUrl))
                    {
                        // The domain and path are joined with no separator added. With a domain
                        // ending in a slash and the path images/p.png, the result is the domain
                        // followed directly by images/p.png.
                        item.ImageUrl = Utils.GetPhotoDomain() + item.ImageUrl;
                    }
                }
                return _result;
            }

            return new List<LuckyDrawProductDTO>();
        }

        /// <summary>
        /// Returns the user's lucky-draw vouchers exactly as deserialized. A non-success status
        /// gives an empty list without an alert.
        /// </summary>
        public async Task<List<LuckyDrawVoucherDTO>> GetUserLuckyDrawVoucher()
        {
            if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
            {
                Utils.ShowNetworkError();
                return new List<LuckyDrawVoucherDTO>();
            }

            var httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();

            var dto = new UserSubDTO
            {
                Sub = await _securityTokenDataStore.GetUserSubAsync(),
                CompanyId = Utils.GetCompanyId().ToString()
            };

            var content = new StringContent(JsonConvert.SerializeObject(dto), Encoding.UTF8, "application/json");

            var response = await httpClient.PostAsync("api/v1/luckydraw/GetAppUserLuckyDrawVoucher", content);

            // Get the response
            var responseResult = await response.Content.ReadAsStringAsync();

            if (response.IsSuccessStatusCode)
            {
                var _result = JsonConvert.DeserializeObject<List<LuckyDrawVoucherDTO>>(responseResult);

                return _result;
            }

            return new List<LuckyDrawVoucherDTO>();
        }

        /// <summary>
        /// The reachability check sits outside the try, so an exception thrown there is not caught.
        /// </summary>
        public async Task<int> GetWheelSpinResult()
        {
            if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
            {
                Utils.ShowNetworkError();
                return 0;
            }

            try
            {
                var httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();

                var dto = new UserSubDTO
                {
                    Sub = await _securityTokenDataStore.GetUserSubAsync(),
                    CompanyId = Utils.GetCompanyId().ToString()
                };

                var content = new StringContent(JsonConvert.SerializeObject(dto), Encoding.UTF8, "application/json");

                var response = await httpClient.PostAsync("api/v1/luckydraw/GetWheelSpinResult", content);

                // Get the response
                var responseResult = await response.Content.ReadAsStringAsync();

                if (response.IsSuccessStatusCode)
                {
                    // int.Parse throws on a non-integer body such as an error message; the catch
                    // then returns 0. A parse failure therefore returns the same 0 as an
                    // unreachable remote or a failed status.
                    return int.Parse(responseResult);
                }
            }
            catch (Exception)
            {
                return 0;
            }

            return 0;
        }
    }
}
