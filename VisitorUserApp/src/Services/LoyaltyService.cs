/*
 * Fetches and updates a user's loyalty data from a remote API: account info, the company's
 * products, tiers, transaction history and wallet vouchers, plus product redemption. Every network
 * method first checks that the HTTPS remote is reachable; if it isn't, it shows a network error
 * and returns an empty or false result without sending anything. Requests use a bearer-token
 * client from the factory and identify the user by the sub from the security token store, often
 * together with the current company id. Failures become empty results, except that the voucher and
 * redeem calls show the server's response text in an alert.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using VisitorUserApp.Abstractions;
using VisitorUserApp.Abstractions.Core;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.DTO.Auth;
using VisitorUserApp.DTO.Loyalty;
using VisitorUserApp.ViewModel.Loyalty;
using Xamarin.Forms;

namespace VisitorUserApp.Services
{
    /// <summary>
    /// Implements ILoyaltyService and keeps no state beyond the three injected dependencies, so one
    /// instance can serve repeated calls.
    /// </summary>
    public class LoyaltyService : ILoyaltyService
    {
        private readonly IConnectivityCheckService _connectivityCheckService;
        private readonly IHttpClientFactory _httpClientFactory;
        private readonly ISecurityTokenDataStore _securityTokenDataStore;

        public LoyaltyService(IConnectivityCheckService connectivityCheckService, IHttpClientFactory httpClientFactory, ISecurityTokenDataStore securityTokenDataStore)
        {
            this._connectivityCheckService = connectivityCheckService;
            this._httpClientFactory = httpClientFactory;
            this._securityTokenDataStore = securityTokenDataStore;
        }

        /// <summary>
        /// Posts the company id and user sub and deserializes the account on a success status. An
        /// unreachable remote, a failed status and any thrown exception all return the same newly
        /// constructed DTO, so callers cannot tell these cases apart.
        /// </summary>
        public async Task<LoyaltyAppAccDTO> GetLoyaltyAccountInfo()
        {
            try
            {
                if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
                {
                    Utils.ShowNetworkError();
                    return new LoyaltyAppAccDTO();
                }

                var httpClient = this._httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();

                // CompanyId is sent as a string, so the integer from Utils is converted here.
                var dto = new UserSubDTO
                {
                    CompanyId = Utils.GetCompanyId().ToString(),
                    Sub = await this._securityTokenDataStore.GetUserSubAsync()
                };

                var content = new StringContent(JsonConvert.SerializeObject(dto), Encoding.UTF8, "application/json");

                var response = await httpClient.PostAsync($"api/v1/loyalty/GetAccountInfo", content);

                // Get the response
                var responseResult = await response.Content.ReadAsStringAsync();

                // On a non-success status the body is read but not used, and control falls through
                // to the empty DTO below.
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<LoyaltyAppAccDTO>(responseResult);
                }
            }
            catch (Exception)
            {
                // Unlike the list methods in this class, this catch does not report the exception
                // to Crashes.
                return new LoyaltyAppAccDTO();
            }

            return new LoyaltyAppAccDTO();
        }

        /// <summary>
        /// Gets the current company's loyalty products through a GET with the company id in the
        /// query string and returns them with local start and end dates. It returns the empty list
        /// prepared above whenever the remote is unreachable, the status fails or an exception is
        /// thrown.
        /// </summary>
        public async Task<List<LoyaltyProductDTO>> GetLoyaltyProductByCompany()
        {
            var list = new List<LoyaltyProductDTO>();

            try
            {
                if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
                {
                    Utils.ShowNetworkError();
                    return list;
                }

                int cpId = Utils.GetCompanyId();

                var httpClient = this._httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();

                var response = await httpClient.GetAsync($"api/v1/loyalty/GetLoyatlyProductByCompany?companyId={cpId}");

                // Get the response
                var responseResult = await response.Content.ReadAsStringAsync();

                if (response.IsSuccessStatusCode)
                {
                    var _result = JsonConvert.DeserializeObject<List<LoyaltyProductDTO>>(responseResult);

                    // If the body is the JSON literal null, _result is null and this loop throws;
                    // the catch below then reports the exception and the method returns the empty
                    // list.
                    foreach (var item in _result)
                    {
                        // The server's dates are treated as UTC and shifted to device time. For
                        // example, 10:00 UTC shows as 18:00 on a device at UTC+8.
                        item.StartDate = DateTime.SpecifyKind(item.StartDate, DateTimeKind.Utc).ToLocalTime();
                        item.EndDate = DateTime.SpecifyKind(item.EndDate, DateTimeKind.Utc).ToLocalTime();
                    }

                    return _result;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }

            return list;
        }

        /// <summary>
        /// Returns tier view models deserialized straight from the response, with no date or URL
        /// adjustment. Every failure path ends in an empty list.
        /// </summary>
        public async Task<List<TierViewModel>> GetTiersInfo()
        {
            try
            {
                if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
                {
                    Utils.ShowNetworkError();
                    return new List<TierViewModel>();
                }

                int cpId = Utils.GetCompanyId();

                var httpClient = this._httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();

                var response = await httpClient.GetAsync($"api/v1/loyalty/GetTierInfo?companyId={cpId}");

                // Get the response
                var responseResult = await response.Content.ReadAsStringAsync();

                if (response.IsSuccessStatusCode)
                {
                    var _result = JsonConvert.DeserializeObject<List<TierViewModel>>(responseResult);

                    return _result;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }

            return new List<TierViewModel>();
        }

        /// <summary>
        /// Posts the company id and user sub and returns that user's transactions with CreatedAt in
        /// local time. Failures follow the same pattern as the product list: exceptions are
        /// reported to Crashes and an empty list comes back.
        /// </summary>
        public async Task<List<LoyaltyTransactionDTO>> GetTransactionHistory()
        {
            try
            {
                if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
                {
                    Utils.ShowNetworkError();
                    return new List<LoyaltyTransactionDTO>();
                }

                var httpClient = this._httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();

                var dto = new UserSubDTO
                {
                    CompanyId = Utils.GetCompanyId().ToString(),
                    Sub = await this._securityTokenDataStore.GetUserSubAsync()
                };

                var content = new StringContent(JsonConvert.SerializeObject(dto), Encoding.UTF8, "application/json");

                var response = await httpClient.PostAsync($"api/v1/loyalty/GetTransactionHistoryBySub", content);

                // Get the response
                var responseResult = await response.Content.ReadAsStringAsync();

                if (response.IsSuccessStatusCode)
                {
                    var _result = JsonConvert.DeserializeObject<List<LoyaltyTransactionDTO>>(responseResult);

                    foreach (var item in _result)
                    {
                        // CreatedAt is labelled UTC before conversion, so a 23:30 UTC timestamp
                        // shows as 07:30 the next day at UTC+8.
                        item.CreatedAt = DateTime.SpecifyKind(item.CreatedAt, DateTimeKind.Utc).ToLocalTime();
                    }

                    return _result;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }

            return new List<LoyaltyTransactionDTO>();
        }

        /// <summary>
        /// Has no try/catch, so exceptions from the token store, the HTTP call or deserialization
        /// reach the caller. Only Sub is set on the request; CompanyId keeps its default.
        /// </summary>
        public async Task<List<LoyaltyVoucherDTO>> GetWalletVoucher()
        {
            if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
            {
                Utils.ShowNetworkError();
                return new List<LoyaltyVoucherDTO>();
            }

            var httpClient = this._httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();

            var dto = new UserSubDTO
            {
                Sub = await this._securityTokenDataStore.GetUserSubAsync()
            };

            var content = new StringContent(JsonConvert.SerializeObject(dto), Encoding.UTF8, "application/json");

            var response = await httpClient.PostAsync($"api/v1/loyalty/GetWalletVoucher", content);

            // Get the response
            var responseResult = await response.Content.ReadAsStringAsync();

            if (response.IsSuccessStatusCode)
            {
                var _result = JsonConvert.DeserializeObject<List<LoyaltyVoucherDTO>>(responseResult);

                return _result;
            }
            else
            {
                // Shows the raw response body to the user as the alert message, then falls through
                // to return an empty list.
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", responseResult, "Ok");
            }

            return new List<LoyaltyVoucherDTO>();
        }

        /// <summary>
        /// Makes no network call and no connectivity check; the value returned is just the stored
        /// user sub.
        /// </summary>
        public async Task<string> LoadAccountQr()
        {
            return await _securityTokenDataStore.GetUserSubAsync();
        }

        /// <summary>
        /// Returns true only on a success status; the response body is not parsed. An unreachable
        /// remote returns false without an alert, and a failed status alerts with the server's text
        /// before returning false. Exceptions are not caught here.
        /// </summary>
        public async Task<bool> RedeemProduct(int productId)
        {
            if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
            {
                Utils.ShowNetworkError();
                return false;
            }

            var httpClient = this._httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();

            var dto = new RedeemProductDTO
            {
                AppSub = await this._securityTokenDataStore.GetUserSubAsync(),
                LoyaltyProductId = productId
            };

            var content = new StringContent(JsonConvert.SerializeObject(dto), Encoding.UTF8, "application/json");

            var response = await httpClient.PostAsync($"api/v1/loyalty/RedeemProduct", content);

            // Get the response
            var responseResult = await response.Content.ReadAsStringAsync();

            if (response.IsSuccessStatusCode)
            {
                return true;
            }
            else
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", responseResult, "Ok");
            }

            return false;
        }
    }
}
