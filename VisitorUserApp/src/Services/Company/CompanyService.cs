/*
 * Wraps the backend's company endpoints for the visitor app, turning JSON responses into DTO lists
 * or single DTOs. Each public method gets an HTTP client from the factory, sends a GET or a JSON
 * POST built by BuildContent, and deserializes the body with Newtonsoft. Most requests are filled
 * with the user's sub and the branch read from the security token store, and UTC times in the
 * results are converted to device local time before being returned. The methods with a try/catch
 * never throw: when offline they show a network error, and on a non-success status or an exception
 * they return an empty list or null, showing an alert and reporting the exception to App Center
 * Crashes in the exception case. GetBranchesByCompany and GetAppDownloadLink have no try/catch, so
 * their exceptions reach the caller, and GetAppDownloadLink also skips the reachability check.
 */
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using VisitorUserApp.Abstractions.Company;
using VisitorUserApp.Abstractions.Core;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.DTO;
using VisitorUserApp.DTO.Application;
using VisitorUserApp.DTO.Booking;
using VisitorUserApp.DTO.Company;
using VisitorUserApp.ViewModel.Menu;
using Xamarin.Forms;
using VisitorUserApp.DTO.Auth;

namespace VisitorUserApp.Services.Company
{
    /// <summary>
    /// Holds no state beyond the three injected services, so each call asks the factory for a
    /// client and builds its request afresh.
    /// </summary>
    public class CompanyService : ICompanyService
    {
        private readonly IConnectivityCheckService _connectivityCheckService;
        private readonly IHttpClientFactory _httpClientFactory;
        /// <summary>
        /// Supplies the user's sub and the stored branch info that most requests send, so results
        /// depend on what that store holds at call time.
        /// </summary>
        private readonly ISecurityTokenDataStore _securityTokenDataStore;
        public CompanyService(IConnectivityCheckService connectivityCheckService, IHttpClientFactory httpClientFactory, ISecurityTokenDataStore securityTokenDataStore)
        {
            _connectivityCheckService = connectivityCheckService;
            _securityTokenDataStore = securityTokenDataStore;
            _httpClientFactory = httpClientFactory;
        }
        /// <summary>
        /// Serializes the item to JSON and wraps it as UTF-8 application/json content. A null item
        /// gives null content rather than an empty JSON body.
        /// </summary>
        private StringContent BuildContent(object item)
        {
            var strContent = item == null ? string.Empty : JsonConvert.SerializeObject(item);
            return item == null ? null : new StringContent(strContent, Encoding.UTF8, "application/json");
        }

        /// <summary>
        /// Gets the branch list for the fixed Constants.CompanyId with a GET query. It returns an
        /// empty list when offline or on a non-success status. There is no try/catch, so HTTP or
        /// JSON exceptions propagate to the caller instead of raising an alert.
        /// </summary>
        public async Task<List<BranchDTO>> GetBranchesByCompany()
        {
            var list = new List<BranchDTO>();
            if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
            {
                Utils.ShowNetworkError();
                return list;
            }
            // Only relative paths are passed to this client, so it must already carry a base
            // address.
            var httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
            var response = await httpClient.GetAsync($"api/v1/company/GetCompanyBranchListInfo?companyId={Constants.CompanyId}");
            // The body is read before the status check. On failure it is discarded and the empty
            // list created above is returned.
            var result = await response.Content.ReadAsStringAsync();
            if (response.IsSuccessStatusCode)
            {
                list = JsonConvert.DeserializeObject<List<BranchDTO>>(result);
                foreach (var dto in list)
                {
                    // Branches without operation hours are left untouched rather than failing the
                    // whole list.
                    if (dto.OperationHours != null)
                    {
                        foreach (var item in dto.OperationHours)
                        {
                            // SpecifyKind relabels the stored value as UTC without shifting it,
                            // and ToLocalTime then shifts it. For example, 09:00 from the server
                            // becomes 17:00 on a UTC+8 device, whatever Kind the deserializer
                            // gave.
                            item.OpenTime = DateTime.SpecifyKind(item.OpenTime, DateTimeKind.Utc).ToLocalTime();
                            item.CloseTime = DateTime.SpecifyKind(item.CloseTime, DateTimeKind.Utc).ToLocalTime();
                        }
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// Posts the branch id together with the signed-in user's sub. A null deserialized body
        /// becomes an empty list, so callers always get a list.
        /// </summary>
        public async Task<List<ProductDTO>> GetBranchProductAndService(int branchId)
        {
            try
            {
                if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
                {
                    Utils.ShowNetworkError();
                    return new List<ProductDTO>();
                }
                var httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
                // The sub is awaited inside the initializer, so the request is only built once the
                // token store has answered.
                var dto = new ProductRequestDTO()
                {
                    BranchId = branchId,
                    AppSub = await _securityTokenDataStore.GetUserSubAsync()
                };

                var strContent = BuildContent(dto);
                var response = await httpClient.PostAsync($"api/v1/company/GetBranchProductAndService", strContent);
                var result = await response.Content.ReadAsStringAsync();
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<List<ProductDTO>>(result) ?? new List<ProductDTO>();
                }
            }
            catch (Exception ex)
            {
                // The alert shows the raw exception message and is awaited. Because of that, the
                // crash report is sent only after the alert's task completes.
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", ex.Message, "Ok");
                Crashes.TrackError(ex);
            }
            // Reached both on a non-success status and after a caught exception, so an empty list
            // here cannot be told apart from a branch that really has no products.
            return new List<ProductDTO>();
        }
        /// <summary>
        /// Sends the whole ProductDTO as the request body, so every serializable field of the
        /// selected product goes to the server. Unlike the other methods, the body is read only
        /// when the status is a success.
        /// </summary>
        public async Task<List<RetailStaffDTO>> GetServiceCrewByProductId(ProductDTO dto)
        {
            try
            {
                if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
                {
                    Utils.ShowNetworkError();
                    return new List<RetailStaffDTO>();
                }
                var httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
                var strContent = BuildContent(dto);
                var response = await httpClient.PostAsync($"api/v1/company/GetServiceCrewByProductId", strContent);
                if (response.IsSuccessStatusCode)
                {
                    var result = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<List<RetailStaffDTO>>(result) ?? new List<RetailStaffDTO>();
                }
            }
            catch (Exception ex)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", ex.Message, "Ok");
                Crashes.TrackError(ex);
            }
            return new List<RetailStaffDTO>();
        }
        /// <summary>
        /// Posts the caller's availability request unchanged. It then prepares each returned slot
        /// for display by converting Timeslot from UTC to local time and picking its background
        /// colour from IsLocked.
        /// </summary>
        public async Task<List<StaffAvailabilityResponse>> GetServiceCrewAvailableDateTime(StaffAvailabilityRequestDTO dto)
        {
            try
            {
                if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
                {
                    Utils.ShowNetworkError();
                    return new List<StaffAvailabilityResponse>();
                }
                var httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
                var strContent = BuildContent(dto);
                var response = await httpClient.PostAsync($"api/v1/company/GetServiceCrewAvailableDateTime", strContent);
                var result = await response.Content.ReadAsStringAsync();
                if (response.IsSuccessStatusCode)
                {
                    var list = JsonConvert.DeserializeObject<List<StaffAvailabilityResponse>>(result);
                    list = list ?? new List<StaffAvailabilityResponse>();
                    foreach (var item in list)
                    {
                        item.Timeslot = DateTime.SpecifyKind(item.Timeslot, DateTimeKind.Utc).ToLocalTime();
                        // The colour is stored on the DTO itself, so the returned items can be
                        // bound directly without a separate converter.
                        item.BackgroundColor = Utils.GetRetailAppointmentTimeslotColor(item.IsLocked);
                    }
                    return list;
                }
            }
            catch (Exception ex)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", ex.Message, "Ok");
                Crashes.TrackError(ex);
            }
            return new List<StaffAvailabilityResponse>();
        }
        /// <summary>
        /// Asks for the user's appointments for the fixed Constants.CompanyId, identified by the
        /// sub from the token store.
        /// </summary>
        public async Task<List<RetailAppointmentDTO>> GetAppointmentByAppUser()
        {
            try
            {
                if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
                {
                    Utils.ShowNetworkError();
                    return new List<RetailAppointmentDTO>();
                }
                var httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
                var dto = new UserSubDTO()
                {
                    CompanyId = Constants.CompanyId.ToString(),
                    Sub = await _securityTokenDataStore.GetUserSubAsync()
                };
                var strContent = BuildContent(dto);
                var response = await httpClient.PostAsync($"api/v1/company/GetAppointmentByAppUser", strContent);
                var result = await response.Content.ReadAsStringAsync();
                if (response.IsSuccessStatusCode)
                {
                    var list = JsonConvert.DeserializeObject<List<RetailAppointmentDTO>>(result);
                    list = list ?? new List<RetailAppointmentDTO>();
                    foreach (var dto2 in list)
                    {
                        // StartTime and EndTime are nullable here; a missing one falls back to
                        // the default value so the rest of the list still loads.
                        dto2.StartTime = DateTime.SpecifyKind(dto2.StartTime.GetValueOrDefault(), DateTimeKind.Utc).ToLocalTime();
                        // Both times go through the same UTC-to-local relabel and shift used
                        // elsewhere, so list ordering by time is unaffected by the device's time
                        // zone.
                        dto2.EndTime = DateTime.SpecifyKind(dto2.EndTime.GetValueOrDefault(), DateTimeKind.Utc).ToLocalTime();
                    }
                    return list;
                }
            }
            catch (Exception ex)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", ex.Message, "Ok");
                Crashes.TrackError(ex);
            }
            return new List<RetailAppointmentDTO>();
        }
        /// <summary>
        /// Replaces the caller's CompanyBranchId with the branch held in the token store before
        /// posting, so the caller's dto object is changed as a side effect. If no branch info is
        /// stored, reading BranchId throws, and the catch below turns that into an alert and an
        /// empty list.
        /// </summary>
        public async Task<List<StaffAvailabilityResponse>> GetBranchAvailableTimeslot(BranchTimeSlotRequestDTO dto)
        {
            try
            {
                if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
                {
                    Utils.ShowNetworkError();
                    return new List<StaffAvailabilityResponse>();
                }
                // The branch always comes from stored state, so whatever branch the caller set on
                // the request is ignored.
                var appInfo = await _securityTokenDataStore.GetBranchInfo();
                dto.CompanyBranchId = appInfo.BranchId;
                var httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
                var strContent = BuildContent(dto);
                var response = await httpClient.PostAsync($"api/v1/company/GetBranchAvailableTimeslot", strContent);
                var result = await response.Content.ReadAsStringAsync();
                if (response.IsSuccessStatusCode)
                {
                    var list = JsonConvert.DeserializeObject<List<StaffAvailabilityResponse>>(result);
                    list = list ?? new List<StaffAvailabilityResponse>();
                    foreach (var item in list)
                    {
                        item.Timeslot = DateTime.SpecifyKind(item.Timeslot, DateTimeKind.Utc).ToLocalTime();
                        // Same colour rule as GetServiceCrewAvailableDateTime, so branch-level and
                        // crew-level slots look alike.
                        item.BackgroundColor = Utils.GetRetailAppointmentTimeslotColor(item.IsLocked);
                    }
                    return list;
                }
            }
            catch (Exception ex)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", ex.Message, "Ok");
                Crashes.TrackError(ex);
            }
            return new List<StaffAvailabilityResponse>();
        }
        /// <summary>
        /// Fetches the download link with companyProfileId as a query value. It returns null on a
        /// non-success status. With no reachability check and no try/catch, offline failures and
        /// parse errors surface as exceptions to the caller.
        /// </summary>
        public async Task<ApplicationDTO> GetAppDownloadLink(string companyProfileId)
        {
            var httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
            var response = await httpClient.GetAsync($"api/v1/application/GetAppDownloadLink?companyId={companyProfileId}");
            var result = await response.Content.ReadAsStringAsync();
            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ApplicationDTO>(result);
            }
            return null;
        }

        /// <summary>
        /// Sends the same request as GetAppointmentByAppUser to the history endpoint. Here
        /// StartTime.Value and EndTime.Value are used, so a single appointment missing either time
        /// throws InvalidOperationException. That exception is caught below, and the whole list
        /// comes back empty with an alert.
        /// </summary>
        public async Task<List<RetailAppointmentDTO>> GetAppointmentHistoryByAppUser()
        {
            try
            {
                if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
                {
                    Utils.ShowNetworkError();
                    return new List<RetailAppointmentDTO>();
                }
                var httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
                var dto = new UserSubDTO()
                {
                    CompanyId = Constants.CompanyId.ToString(),
                    Sub = await _securityTokenDataStore.GetUserSubAsync()
                };
                var strContent = BuildContent(dto);
                var response = await httpClient.PostAsync($"api/v1/company/GetAppointmentHistoryByAppUser", strContent);
                var result = await response.Content.ReadAsStringAsync();
                if (response.IsSuccessStatusCode)
                {
                    var list = JsonConvert.DeserializeObject<List<RetailAppointmentDTO>>(result);
                    list = list ?? new List<RetailAppointmentDTO>();
                    foreach (var dto2 in list)
                    {
                        dto2.StartTime = DateTime.SpecifyKind(dto2.StartTime.Value, DateTimeKind.Utc).ToLocalTime();
                        dto2.EndTime = DateTime.SpecifyKind(dto2.EndTime.Value, DateTimeKind.Utc).ToLocalTime();
                    }
                    return list;
                }
            }
            catch (Exception ex)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", ex.Message, "Ok");
                Crashes.TrackError(ex);
            }
            return new List<RetailAppointmentDTO>();
        }
        /// <summary>
        /// Looks up a voucher code for the stored branch and the current user. CheckVoucherDTO
        /// serves as both request and response type, and null is returned when offline, on failure
        /// or on an exception.
        /// </summary>
        public async Task<CheckVoucherDTO> GetVoucherCodeInfo(string code)
        {
            try
            {
                if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
                {
                    Utils.ShowNetworkError();
                    return null;
                }
                var httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
                var dto = new CheckVoucherDTO();
                var appInfo = await _securityTokenDataStore.GetBranchInfo();
                // BranchId is stored as a string and must parse as an int. A missing or
                // non-numeric value throws here, which the catch turns into an alert and a null
                // result.
                dto.CompanyBranchId = int.Parse(appInfo.BranchId);
                dto.AppSub = await _securityTokenDataStore.GetUserSubAsync();
                dto.Code = code;
                var strContent = BuildContent(dto);
                var response = await httpClient.PostAsync($"api/v1/company/GetVoucherCodeInfo", strContent);
                var result = await response.Content.ReadAsStringAsync();
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<CheckVoucherDTO>(result);
                }
            }
            catch (Exception ex)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", ex.Message, "Ok");
                Crashes.TrackError(ex);
            }
            return null;
        }
        /// <summary>
        /// Uses Utils.GetCompanyId() instead of Constants.CompanyId to pick the company, together
        /// with the user's sub. The result is null when offline, on a non-success status, or after
        /// an exception.
        /// </summary>
        public async Task<CompanyProfileDTO> GetCompanyInfo()
        {
            try
            {
                if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
                {
                    Utils.ShowNetworkError();
                    return null;
                }
                var httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
                var dto = new UserSubDTO()
                {
                    CompanyId = Utils.GetCompanyId().ToString(),
                    Sub = await _securityTokenDataStore.GetUserSubAsync()
                };
                var strContent = BuildContent(dto);
                var response = await httpClient.PostAsync($"api/v1/company/GetCompanyInfo", strContent);
                var result = await response.Content.ReadAsStringAsync();
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<CompanyProfileDTO>(result);
                }
            }
            catch (Exception ex)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", ex.Message, "Ok");
                Crashes.TrackError(ex);
            }
            return null;
        }

        /// <summary>
        /// Lists the user's appointment vouchers for the stored branch. The null-conditional read
        /// means missing branch info sends a null BranchId rather than throwing.
        /// </summary>
        public async Task<List<CheckVoucherDTO>> GetUserAppointmentVoucher()
        {
            try
            {
                if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
                {
                    Utils.ShowNetworkError();
                    return new List<CheckVoucherDTO>();
                }
                var httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
                var dto = new UserSubDTO()
                {
                    CompanyId = Utils.GetCompanyId().ToString(),
                    Sub = await _securityTokenDataStore.GetUserSubAsync()
                };
                var appInfo = await _securityTokenDataStore.GetBranchInfo();
                // The branch is added after the initializer because it comes from a separate
                // token-store call.
                dto.BranchId = appInfo?.BranchId;
                dto.CompanyId = Utils.GetCompanyId().ToString();
                var strContent = BuildContent(dto);
                var response = await httpClient.PostAsync($"api/v1/company/GetUserAppointmentVoucher", strContent);
                var result = await response.Content.ReadAsStringAsync();
                if (response.IsSuccessStatusCode)
                {
                    var res =JsonConvert.DeserializeObject<List<CheckVoucherDTO>>(result);
                    foreach(var item in res)
                    {
                        // Vouchers with no expiry keep a null ExpiredAt. Only those with a value
                        // go through the UTC-to-local shift.
                        if (item.ExpiredAt.HasValue)
                        {
                            item.ExpiredAt = DateTime.SpecifyKind(item.ExpiredAt.Value, DateTimeKind.Utc).ToLocalTime();
                        }
                    }
                    return res;
                }
            }
            catch (Exception ex)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", ex.Message, "Ok");
                Crashes.TrackError(ex);
            }
            return new List<CheckVoucherDTO>();
        }

        /// <summary>
        /// Builds exactly the same request as GetUserAppointmentVoucher and differs only in the
        /// endpoint it posts to, so the server route alone decides which vouchers come back.
        /// </summary>
        public async Task<List<CheckVoucherDTO>> GetUserCompanyAppointmentVoucher()
        {
            try
            {
                if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
                {
                    Utils.ShowNetworkError();
                    return new List<CheckVoucherDTO>();
                }
                var httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
                var dto = new UserSubDTO()
                {
                    CompanyId = Utils.GetCompanyId().ToString(),
                    Sub = await _securityTokenDataStore.GetUserSubAsync()
                };
                var appInfo = await _securityTokenDataStore.GetBranchInfo();
                dto.BranchId = appInfo?.BranchId;
                dto.CompanyId = Utils.GetCompanyId().ToString();
                var strContent = BuildContent(dto);
                var response = await httpClient.PostAsync($"api/v1/company/GetUserCompanyAppointmentVoucher", strContent);
                var result = await response.Content.ReadAsStringAsync();
                if (response.IsSuccessStatusCode)
                {
                    var res = JsonConvert.DeserializeObject<List<CheckVoucherDTO>>(result);
                    foreach (var item in res)
                    {
                        // Same expiry handling as above: null stays null, and a present value is
                        // relabelled as UTC and then shifted to local time.
                        if (item.ExpiredAt.HasValue)
                        {
                            item.ExpiredAt = DateTime.SpecifyKind(item.ExpiredAt.Value, DateTimeKind.Utc).ToLocalTime();
                        }
                    }
                    return res;
                }
            }
            catch (Exception ex)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", ex.Message, "Ok");
                Crashes.TrackError(ex);
            }
            return new List<CheckVoucherDTO>();
        }
    }
}
