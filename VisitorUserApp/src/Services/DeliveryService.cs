/*
 * Fetches delivery fees from the remote delivery endpoints, either for the stored branch or for a
 * given branch. Both methods check connectivity first, take a bearer-token HttpClient, attach the
 * user's sub from the token store, post JSON and deserialize the reply. Offline and failing-status
 * results differ between them: the per-state fee list comes back empty, while the per-order fee
 * comes back null.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using VisitorUserApp.Abstractions;
using VisitorUserApp.Abstractions.Core;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.DTO;
using VisitorUserApp.DTO.Booking;
using VisitorUserApp.DTO.Delivery;
using VisitorUserApp.ViewModel.Menu;
using VisitorUserApp.DTO.Auth;

namespace VisitorUserApp.Services
{
    public class DeliveryService : IDeliveryService
    {
        private readonly IConnectivityCheckService _connectivityCheckService;
        private readonly IHttpClientFactory _httpClientFactory;
        private readonly ISecurityTokenDataStore _securityTokenDataStore;

        public DeliveryService(IConnectivityCheckService connectivityCheckService, IHttpClientFactory httpClientFactory, ISecurityTokenDataStore securityTokenDataStore)
        {
            _connectivityCheckService = connectivityCheckService;
            _httpClientFactory = httpClientFactory;
            _securityTokenDataStore = securityTokenDataStore;
        }

        /// <summary>
        /// Sends the branch from stored branch info with the user's sub, so GetBranchInfo must not
        /// return null. Request and JSON exceptions are not caught here.
        /// </summary>
        public async Task<List<StateDeliveryFeeDTO>> GetBranchStateDeliveryFee()
        {
            if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
            {
                Utils.ShowNetworkError();
                return new List<StateDeliveryFeeDTO>();
            }

            HttpClient httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
            UserSubDTO dto = new UserSubDTO();
            ShopViewModel branchId = await _securityTokenDataStore.GetBranchInfo();
            dto.BranchId = branchId.BranchId;
            dto.Sub = await _securityTokenDataStore.GetUserSubAsync();
            var content = new StringContent(JsonConvert.SerializeObject(dto), Encoding.UTF8, "application/json");
            var response = await httpClient.PostAsync("api/v1/delivery/GetBranchStateDeliveryFee", content);
            var responseString = await response.Content.ReadAsStringAsync();
            return response.IsSuccessStatusCode ? JsonConvert.DeserializeObject<List<StateDeliveryFeeDTO>>(responseString) : new List<StateDeliveryFeeDTO>();
        }

        /// <summary>
        /// Quotes delivery for an order at the given branch, ignoring any stored branch. The branch
        /// id travels as a string in the CompanyBranchId of the appointment request type. Null
        /// means offline or a failing status, so callers must check for it before reading fees.
        /// </summary>
        public async Task<DeliveryInfoDTO> GetOrderDeliveryFee(List<ProductOrderDTO> order, int branchId)
        {
            if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
            {
                Utils.ShowNetworkError();
                return null;
            }

            HttpClient httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
            MakeRetailAppoinmentDTO dto = new MakeRetailAppoinmentDTO();
            dto.CompanyBranchId = branchId.ToString();
            dto.ProductQuantity = order;
            dto.AppUserSub = await _securityTokenDataStore.GetUserSubAsync();
            var content = new StringContent(JsonConvert.SerializeObject(dto), Encoding.UTF8, "application/json");
            var response = await httpClient.PostAsync("api/v1/delivery/GetBranchDeliveryFee", content);
            var responseString = await response.Content.ReadAsStringAsync();
            return response.IsSuccessStatusCode ? JsonConvert.DeserializeObject<DeliveryInfoDTO>(responseString) : null;
        }
    }
}
