/*
 * Wraps the booking and appointment endpoints of the remote API for the app's user and staff
 * screens. Each public method gets a bearer-token HttpClient from the factory and builds a request
 * object, usually filled with the signed-in user's sub from the token store and, for retail
 * bookings, the stored branch. It serializes the request through BuildContent where there is a
 * body, then posts or gets and deserializes the JSON reply. Failures become empty lists, empty
 * DTOs, false, 0 or null depending on the method. Only some methods check connectivity first or
 * catch exceptions; those show an alert and report the error to App Center Crashes.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using VisitorUserApp.Abstractions;
using VisitorUserApp.Abstractions.Core;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.DTO;
using VisitorUserApp.DTO.Booking;
using VisitorUserApp.DTO.Company;
using VisitorUserApp.Enum;
using VisitorUserApp.ViewModel.Menu;
using Xamarin.Forms;
using Microsoft.AppCenter.Crashes;
using VisitorUserApp.DTO.Auth;

namespace VisitorUserApp.Services
{
    public class BookingService : IBookingService
    {
        private readonly IConnectivityCheckService _connectivityCheckService;
        private readonly IHttpClientFactory _httpClientFactory;
        /// <summary>
        /// Supplies the user's sub and the selected branch; most requests read the sub from here
        /// instead of taking it as a parameter.
        /// </summary>
        private readonly ISecurityTokenDataStore _securityTokenDataStore;

        public BookingService(IConnectivityCheckService connectivityCheckService, IHttpClientFactory httpClientFactory, ISecurityTokenDataStore securityTokenDataStore)
        {
            _connectivityCheckService = connectivityCheckService;
            _securityTokenDataStore = securityTokenDataStore;
            _httpClientFactory = httpClientFactory;
        }

        /// <summary>
        /// Returns null content when item is null, so the request then goes out with no body.
        /// Otherwise the content is the item's JSON as UTF-8 with an application/json content type.
        /// </summary>
        private StringContent BuildContent(object item)
        {
            var jsonContent = item != null ? JsonConvert.SerializeObject(item) : string.Empty;
            return item != null ? new StringContent(jsonContent, Encoding.UTF8, "application/json") : default;
        }

        /// <summary>
        /// Fetches the user's appointments and events for the company in Constants.CompanyId.
        /// Returns null only when the host is unreachable, after showing the network error. An
        /// exception, a 401 or any other failing status gives an empty BookingListDTO, so callers
        /// must test for null separately from an empty result.
        /// </summary>
        public async Task<BookingListDTO> GetAppointmentAndEventByUser()
        {
            try
            {
                if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
                {
                    Utils.ShowNetworkError();
                    return null;
                }

                HttpClient httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
                UserSubDTO userSubDTO = new UserSubDTO() { CompanyId = Constants.CompanyId.ToString(), Sub = await _securityTokenDataStore.GetUserSubAsync() };
                StringContent content = BuildContent(userSubDTO);
                // The server picks the list from the sub and company id in the body; the bearer
                // token is already on the client from the factory.
                HttpResponseMessage response = await httpClient.PostAsync("api/v1/door/GetAppointmentAndEventList", content);
                if (response.IsSuccessStatusCode)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    // A body of JSON null deserializes to null, so the ?? keeps the result
                    // non-null for callers.
                    var resultList = JsonConvert.DeserializeObject<BookingListDTO>(responseString) ?? new BookingListDTO();
                    return resultList;
                }
                else if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // A 401 only raises an alert; control then falls through to the empty result
                    // at the end.
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", "Unauthorized status code", "Ok");
                }
            }
            catch (Exception ex)
            {
                // The exception message is shown to the user and the error sent to App Center
                // before an empty list object is returned.
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", ex.Message, "Ok");
                Crashes.TrackError(ex);

                return new BookingListDTO();
            }
            return new BookingListDTO();
        }

        /// <summary>
        /// Posts the host query as given and returns the matching staff, or an empty list on a
        /// failing status. Nothing is caught here, so network and JSON errors reach the caller. A
        /// body of JSON null returns null rather than an empty list.
        /// </summary>
        public async Task<List<StaffDTO>> GetEnterpriseHost(QueryHostDTO dto)
        {
            HttpClient httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
            var content = BuildContent(dto);
            var response = await httpClient.PostAsync("api/v1/company/GetEnterpriseHost", content);
            var responseString = await response.Content.ReadAsStringAsync();
            return response.IsSuccessStatusCode ? JsonConvert.DeserializeObject<List<StaffDTO>>(responseString) : new List<StaffDTO>();
        }
        /// <summary>
        /// user search appointment
        /// </summary>
        /// <returns></returns>
        public async Task<List<RetailAppointmentDTO>> GetRetailAppointments()
        {
            // Identifies the user by sub and the company id from Constants. Unlike the staff query
            // further down, times in the result are left exactly as the server sent them.
            HttpClient httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
            UserSubDTO userSubDTO = new UserSubDTO() { Sub = await _securityTokenDataStore.GetUserSubAsync() };
            userSubDTO.CompanyId = Constants.CompanyId.ToString();
            var content = BuildContent(userSubDTO);
            var response = await httpClient.PostAsync("api/v1/company/GetAppointmentByAppUser", content);
            var responseString = await response.Content.ReadAsStringAsync();
            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<List<RetailAppointmentDTO>>(responseString);
            }
            return new List<RetailAppointmentDTO>();
        }

        /// <summary>
        /// staff making appointment
        /// </summary>
        /// <param name="order"></param>
        /// <param name="staffId"></param>
        /// <param name="startTime"></param>
        /// <param name="remarks"></param>
        /// <returns></returns>
        public async Task<int> MakeRetailStaffAppointment(List<ProductOrderDTO> order, string staffId, DateTime startTime, string remarks)
        {
            // Staff variant: sets StaffId but no fulfillment method or delivery address, and posts
            // to the v2 endpoint. Returns the integer from the reply, or 0 on a failing status.
            HttpClient httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
            MakeRetailAppoinmentDTO dto = new MakeRetailAppoinmentDTO();
            dto.AppUserSub = await _securityTokenDataStore.GetUserSubAsync();
            dto.ProductQuantity = order;
            dto.StartTime = startTime;
            dto.StaffId = staffId;
            dto.Remarks = remarks;
            // GetBranchInfo must return a branch; a null result throws here before any request is
            // sent.
            ShopViewModel branchId = await _securityTokenDataStore.GetBranchInfo();
            dto.CompanyBranchId = branchId.BranchId;
            var content = BuildContent(dto);
            var response = await httpClient.PostAsync("api/v2/company/MakeRetailStaffAppointment", content);
            var responseString = await response.Content.ReadAsStringAsync();
            // DeserializeObject<int> expects a bare number as the whole body.
            return response.IsSuccessStatusCode ? JsonConvert.DeserializeObject<int>(responseString) : 0;
        }


        /// <summary>
        /// user making appointment
        /// </summary>
        /// <param name="order"></param>
        /// <param name="startTime"></param>
        /// <param name="remarks"></param>
        /// <returns></returns>
        public async Task<bool> MakeRetailAppointment(List<ProductOrderDTO> order, DateTime startTime, string remarks, FulfillmentMethod method, int deliveryAddressId)
        {
            // Builds the same request as the staff version, adding fulfillment method and delivery
            // address but no staff, and posts to v1. A failing status gives false, the same value
            // as a server refusal.
            HttpClient httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
            MakeRetailAppoinmentDTO dto = new MakeRetailAppoinmentDTO();
            dto.AppUserSub = await _securityTokenDataStore.GetUserSubAsync();
            dto.ProductQuantity = order;
            dto.StartTime = startTime;
            dto.Remarks = remarks;
            dto.FulfillmentMethod = method;
            ShopViewModel branchId = await _securityTokenDataStore.GetBranchInfo();
            dto.CompanyBranchId = branchId.BranchId;
            dto.deliveryAddressId = deliveryAddressId;   
            var content = BuildContent(dto);
            var response = await httpClient.PostAsync("api/v1/company/MakeRetailAppointment", content);
            var responseString = await response.Content.ReadAsStringAsync();
            return response.IsSuccessStatusCode ? JsonConvert.DeserializeObject<bool>(responseString) : default;
        }

        /// <summary>
        /// user cancel appointment
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        public async Task<bool> CancelRetailAppointment(RetailAppointmentDTO dto)
        {
            // Sets UserAppSub on the caller's dto in place, so the passed object carries the
            // current user's sub after the call. A failing status returns false.
            HttpClient httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
            dto.UserAppSub = await _securityTokenDataStore.GetUserSubAsync();
            var content = BuildContent(dto);
            var response = await httpClient.PostAsync("api/v1/company/CancelRetailAppointment", content);
            var responseString = await response.Content.ReadAsStringAsync();
            return response.IsSuccessStatusCode ? JsonConvert.DeserializeObject<bool>(responseString) : default;
        }

        /// <summary>
        /// user query appointment detail
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<RetailAppointmentDTO> GetRetailAppointmentsDetailById(int id)
        {
            // The id travels in the query string; no body is sent.
            HttpClient httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
            var response = await httpClient.GetAsync($"api/v1/company/GetAppointmentDetailById?id={id}");
            var responseString = await response.Content.ReadAsStringAsync();
            if (response.IsSuccessStatusCode)
            {
                RetailAppointmentDTO dto = JsonConvert.DeserializeObject<RetailAppointmentDTO>(responseString);
                // The server's times are read as UTC whatever their kind and converted to device
                // local time. For example, a StartTime of 02:00 becomes 10:00 on a device at
                // UTC+8. Both StartTime and EndTime must be present in the reply, since .Value
                // throws on null.
                dto.StartTime = DateTime.SpecifyKind(dto.StartTime.Value, DateTimeKind.Utc).ToLocalTime();
                dto.EndTime = DateTime.SpecifyKind(dto.EndTime.Value, DateTimeKind.Utc).ToLocalTime();
                return dto;
            }
            else return new RetailAppointmentDTO();
        }

        /// <summary>
        /// staff search appointment
        /// </summary>
        /// <returns></returns>
        public async Task<List<RetailAppointmentDTO>> GetAppointmentByStaffSub()
        {
            // Staff-side list: the company id comes from Utils.GetCompanyId() instead of the
            // Constants.CompanyId used by the user queries.
            HttpClient httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
            UserSubDTO userSubDTO = new UserSubDTO() { Sub = await _securityTokenDataStore.GetUserSubAsync() };
            userSubDTO.CompanyId = Utils.GetCompanyId().ToString();
            var content = BuildContent(userSubDTO);
            var response = await httpClient.PostAsync("api/v1/company/GetAppointmenByStaffSub", content);
            var responseString = await response.Content.ReadAsStringAsync();
            if (response.IsSuccessStatusCode)
            {
                var result = JsonConvert.DeserializeObject<List<RetailAppointmentDTO>>(responseString);
                // Each item has StartTime, EndTime and CreatedAt shifted from UTC to local time,
                // as in the detail lookup. The reply must be a non-null list whose items all carry
                // start and end times, since the loop and .Value throw otherwise.
                foreach (RetailAppointmentDTO item in result)
                {
                    item.StartTime = DateTime.SpecifyKind(item.StartTime.Value, DateTimeKind.Utc).ToLocalTime();
                    item.EndTime = DateTime.SpecifyKind(item.EndTime.Value, DateTimeKind.Utc).ToLocalTime();
                    item.CreatedAt = DateTime.SpecifyKind(item.CreatedAt, DateTimeKind.Utc).ToLocalTime();
                }
                return result;
            }
            return new List<RetailAppointmentDTO>();
        }

        /// <summary>
        /// Returns the service crew for a branch, with each PhotoUrl made absolute. Exceptions are
        /// shown and reported; they, a failing status and an empty reply all end in an empty list.
        /// </summary>
        public async Task<List<RetailStaffDTO>> GetStaffByBranchId(int branchId)
        {
            try
            {
                HttpClient httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
                StaffRequestDTO dto = new StaffRequestDTO() { BranchId = branchId, AppSub = await _securityTokenDataStore.GetUserSubAsync() };
                var content = BuildContent(dto);
                var response = await httpClient.PostAsync("api/v1/company/GetServiceCrewByBranchId", content);
                var responseString = await response.Content.ReadAsStringAsync();
                if (response.IsSuccessStatusCode)
                {
                    List<RetailStaffDTO> result = JsonConvert.DeserializeObject<List<RetailStaffDTO>>(responseString) ?? new List<RetailStaffDTO>();
                    foreach (RetailStaffDTO item in result)
                    {
                        // Each freshly deserialized item gets the photo domain prefixed once. For
                        // example, a PhotoUrl of staff/1.jpg becomes the domain string followed by
                        // staff/1.jpg, and a null PhotoUrl leaves just the domain.
                        item.PhotoUrl = Utils.GetPhotoDomain() + item.PhotoUrl;
                    }
                    return result;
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
        /// Sets AppSub on the caller's dto, then posts the approve or reject action. An unreachable
        /// host, a failing status and an exception all return false, so callers can't tell from the
        /// result which one happened.
        /// </summary>
        public async Task<bool> ApproveOrRejectAppointment(AppointmentActionDTO dto)
        {
            try
            {
                if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
                {
                    Utils.ShowNetworkError();
                    return false;
                }

                HttpClient httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
                dto.AppSub = await _securityTokenDataStore.GetUserSubAsync();
                var content = BuildContent(dto);
                var response = await httpClient.PostAsync("api/v1/company/ApproveOrRejectAppointment", content);
                var responseString = await response.Content.ReadAsStringAsync();
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<bool>(responseString);
                }
            }
            catch (Exception ex)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", ex.Message, "Ok");
                Crashes.TrackError(ex);
            }
            return false;
        }

        /// <summary>
        /// Checks connectivity first but catches nothing, so request and JSON exceptions propagate.
        /// Returns false when offline or on a failing status; otherwise returns the server's bool.
        /// </summary>
        public async Task<bool> UpdateAppointmentProduct(int productId, int appointmentId, int selectedQuantity)
        {
            if (!await _connectivityCheckService.IsHttpsRemoteReachableAsync())
            {
                Utils.ShowNetworkError();
                return false;
            }

            UpdateAppointmentProductDTO dto = new UpdateAppointmentProductDTO() { AppointmentId = appointmentId, ProductId = productId, SelectedQuantity = selectedQuantity, AppSub = await _securityTokenDataStore.GetUserSubAsync() };
            var httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
            var content = BuildContent(dto);
            var response = await httpClient.PostAsync("api/v1/company/UpdateAppointmentProductByUser", content);
            var responseString = await response.Content.ReadAsStringAsync();
            return response.IsSuccessStatusCode ? JsonConvert.DeserializeObject<bool>(responseString) : default;
        }

        /// <summary>
        /// Overload taking a prepared request: fills in the user's sub and branch on the caller's
        /// dto, overwriting any values already set. It posts to the v2 endpoint and returns the
        /// server's integer, or 0 on a failing status.
        /// </summary>
        public async Task<int> MakeRetailAppointment(MakeRetailAppoinmentDTO dto)
        {
            HttpClient httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
            dto.AppUserSub = await _securityTokenDataStore.GetUserSubAsync();
            ShopViewModel branchId = await _securityTokenDataStore.GetBranchInfo();
            dto.CompanyBranchId = branchId.BranchId;
            var content = BuildContent(dto);
            var response = await httpClient.PostAsync("api/v2/company/MakeRetailAppointment", content);
            var responseString = await response.Content.ReadAsStringAsync();
            return response.IsSuccessStatusCode ? JsonConvert.DeserializeObject<int>(responseString) : 0;
        }

    }
}
